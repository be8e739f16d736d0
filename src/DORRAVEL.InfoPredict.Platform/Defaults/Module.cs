using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DORRAVEL.Models.Fitting;
using DORRAVEL.InfoPredict.Platform;
using DORRAVEL.InfoPredict.Platform.Modules;
using EulearApi = DynamicHearing.Eulear.EulearApi;

namespace DORRAVEL.InfoPredict.Defaults
{
	internal abstract class Module<TInternalFeatureInfo>
	{
		protected readonly Model Model;

		public Module(Model hearingAidModel)
		{
			Model = hearingAidModel;
		}

		protected static IEnumerable<KeyValuePair<string, string>> GetDefaultsForFeature(TInternalFeatureInfo feature) =>
			ManifestFileDefaults.GetPropertiesFromFile(ManifestFileDefaults.GetFile(feature));
	}

	internal abstract class Module<TInternalFeatureInfo, T1>
		: Module<TInternalFeatureInfo>
	{
		public Module(Model hearingAidModel) : base(hearingAidModel)
		{ }

		public IEnumerable<KeyValuePair<string, string>> GetDefaults(T1 argument) =>
			GetFeaturesForCondition(argument).SelectMany(GetDefaultsForFeature);

		internal abstract IEnumerable<TInternalFeatureInfo> GetFeaturesForCondition(T1 argument);
	}

	internal abstract class EnumPresetModule<TInternalFeatureInfo, T2>
		: Module<TInternalFeatureInfo>, IProgramModule<T2> where T2 : struct
	{
		public EnumPresetModule(Model hearingAidModel) : base(hearingAidModel)
		{ }
		public virtual T2 CurrentClosestPreset(EulearApi.PropertyItems.PropertyGroup dataRoot, ProgramCode progCode)
		{
			if (IsModuleSupported && IsPropertyDataGroupValid(dataRoot))
			{
				var presetDict =
					AllPossiblePresets.ToDictionary(
						arg => arg,
						arg => GetDefaults(progCode, arg)
					);
				return ClosestPreset(presetDict, dataRoot, progCode);
			}
			else
				return DefaultNotSupportedPreset;
		}

		public IEnumerable<KeyValuePair<string, string>> GetDefaults(ProgramCode t1, T2 t2) =>
			GetFeaturesForCondition(t1, t2).SelectMany(GetDefaultsForFeature);
		public abstract IEnumerable<KeyValuePair<string, string>> GetDefaults(ProgramCode program);

		protected abstract IEnumerable<TInternalFeatureInfo> GetFeaturesForCondition(ProgramCode t1, T2 t2);

		public abstract bool IsModuleSupported { get; }
		public abstract bool IsPresetSupported(T2 preset);
		protected abstract T2 ClosestPreset(Dictionary<T2, IEnumerable<KeyValuePair<string, string>>> presetDict, EulearApi.PropertyItems.PropertyGroup dataRoot, ProgramCode progCode);
		internal abstract bool IsPropertyDataGroupValid(EulearApi.PropertyItems.PropertyGroup dataRoot);
		internal abstract T2 DefaultNotSupportedPreset { get; }

		protected static T2 ClosestPresetForCondition(IEnumerable<KeyValuePair<T2, IEnumerable<KeyValuePair<string, string>>>> presetDefaults, string propertyName, decimal currentPropertyValue) =>
			presetDefaults.Select(kv => new KeyValuePair<T2, decimal>(
				key: kv.Key,
				value: Math.Abs(decimal.Parse(
					kv.Value.First(prop => prop.Key == propertyName).Value, CultureInfo.InvariantCulture
				) - currentPropertyValue)
			)).Aggregate((prev, cur) => cur.Value < prev.Value ? cur : prev).Key;

		protected static IEnumerable<T2> AllPresetsForCondition(Dictionary<T2, IEnumerable<KeyValuePair<string, string>>> presetDefaults, string propertyName, string currentPropertyValue) =>
			presetDefaults.Where(kv => FilterProperty(kv.Value, propertyName, currentPropertyValue)).Select(arg => arg.Key);
		private static bool FilterProperty(IEnumerable<KeyValuePair<string, string>> defaults, string propertyName, string currentPropertyValue) =>
			defaults.Where(kv => kv.Key == propertyName && kv.Value == currentPropertyValue).Any();

		internal IEnumerable<T2> AllPossiblePresets => (T2[]) Enum.GetValues(typeof(T2));
	}
}
