// Stand-in for the vendor's device API (DynamicHearing.Eulear): the property items a device reports, and a group of them
// looked up by qualified identifier (such as "WnrModule.Enabled"). No device is behind it.
using System.Collections.Generic;
using System.Linq;
using DynamicHearing.Eulear.EulearApi.PropertyItems.Choices;

namespace DynamicHearing.Eulear.EulearApi.PropertyItems
{
	public abstract class PropertyItem
	{
		protected PropertyItem(string identifier)
		{
			Identifier = identifier;
		}

		public string Identifier { get; }

		public NumericPropertyItem AsNumeric() => (NumericPropertyItem)this;
	}

	public sealed class NumericPropertyItem : PropertyItem
	{
		public NumericPropertyItem(string identifier, decimal value) : base(identifier)
		{
			Value = value;
		}

		public decimal Value { get; }
	}

	public sealed class BoolPropertyItem : PropertyItem
	{
		public BoolPropertyItem(string identifier, bool value) : base(identifier)
		{
			Value = value;
		}

		public bool Value { get; }
	}

	public sealed class ChoicePropertyItem : PropertyItem
	{
		public ChoicePropertyItem(string identifier, Choice value) : base(identifier)
		{
			Value = value;
		}

		public Choice Value { get; }
	}

	public sealed class PropertyGroup
	{
		private readonly Dictionary<string, PropertyItem> items;

		public PropertyGroup(IEnumerable<PropertyItem> items)
		{
			this.items = items.ToDictionary(item => item.Identifier);
		}

		public PropertyItem this[string qualifiedIdentifier] =>
			items.TryGetValue(qualifiedIdentifier, out var item) ? item : null;
	}
}
