using System.Globalization;
using DynamicHearing.Eulear.EulearApi.PropertyItems;

namespace DORRAVEL.Eulear.PropertyItems
{
	public static class PropertyItemExtensions
	{
		/// <summary>
		/// The value as the defaults files write it: a number in invariant form, true or false, a choice by its identifier.
		/// </summary>
		public static string ValueAsString(this PropertyItem item)
		{
			switch (item)
			{
				case NumericPropertyItem numeric:
					return numeric.Value.ToString(CultureInfo.InvariantCulture);
				case BoolPropertyItem onOff:
					return onOff.Value ? "true" : "false";
				case ChoicePropertyItem choice:
					return choice.Value.ChoiceIdentifier;
				default:
					return null;
			}
		}

		public static decimal GetDecimal(this PropertyItem item) => item.AsNumeric().Value;

		public static bool AsBool(this PropertyItem item) => ((BoolPropertyItem)item).Value;

		public static bool HasChildPropertyItem(this PropertyGroup group, string qualifiedIdentifier) => group[qualifiedIdentifier] != null;
	}
}
