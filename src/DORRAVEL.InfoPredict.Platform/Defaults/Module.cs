/*
 * Base classes for modules that turn a feature-support enum value into property defaults read from
 * an embedded resource named after the enum type and value. The two-parameter Module maps a
 * condition to feature values, while EnumPresetModule maps a program and preset. EnumPresetModule
 * also estimates which preset the current device data most resembles: it builds every preset's
 * defaults and lets a subclass compare them. Static helpers score presets by numeric distance, or
 * by exact string match, on one property.
 */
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

		/// <summary>
		/// For example, CASModuleSupport.Adro64Bin resolves to the resource ending
		/// ".CASModuleSupport.Adro64Bin.txt".
		/// </summary>
		protected static IEnumerable<KeyValuePair<string, string>> GetDefaultsForFeature(TInternalFeatureInfo feature) =>
			ManifestFileDefaults.GetPropertiesFromFile(ManifestFileDefaults.GetFile(feature));
	}

	internal abstract class Module<TInternalFeatureInfo, TCondition>
		: Module<TInternalFeatureInfo>
	{
		public Module(Model hearingAidModel) : base(hearingAidModel)
		{ }

		public IEnumerable<KeyValuePair<string, string>> GetDefaults(TCondition argument) =>
			GetFeaturesForCondition(argument).SelectMany(GetDefaultsForFeature);

		internal abstract IEnumerable<TInternalFeatureInfo> GetFeaturesForCondition(TCondition argument);
	}

	internal abstract class EnumPresetModule<TInternalFeatureInfo, TPreset>
		: Module<TInternalFeatureInfo>, IProgramModule<TPreset> where TPreset : struct
	{
		public EnumPresetModule(Model hearingAidModel) : base(hearingAidModel)
		{ }
		public virtual TPreset CurrentClosestPreset(EulearApi.PropertyItems.PropertyGroup dataRoot, ProgramCode progCode)
		{
			// Unsupported modules or invalid data return DefaultNotSupportedPreset without reading
			// any resources.
			if (IsModuleSupported && IsPropertyDataGroupValid(dataRoot))
			{
				// Every enum value is built here, including ones that IsPresetSupported would
				// reject.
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

		public IEnumerable<KeyValuePair<string, string>> GetDefaults(ProgramCode program, TPreset preset) =>
			GetFeaturesForCondition(program, preset).SelectMany(GetDefaultsForFeature);
		public abstract IEnumerable<KeyValuePair<string, string>> GetDefaults(ProgramCode program);

		protected abstract IEnumerable<TInternalFeatureInfo> GetFeaturesForCondition(ProgramCode program, TPreset preset);

		public abstract bool IsModuleSupported { get; }
		public abstract bool IsPresetSupported(TPreset preset);
		protected abstract TPreset ClosestPreset(Dictionary<TPreset, IEnumerable<KeyValuePair<string, string>>> presetDict, EulearApi.PropertyItems.PropertyGroup dataRoot, ProgramCode progCode);
		internal abstract bool IsPropertyDataGroupValid(EulearApi.PropertyItems.PropertyGroup dataRoot);
		internal abstract TPreset DefaultNotSupportedPreset { get; }

		/// <summary>
		/// Picks the preset whose value for propertyName is numerically nearest, and ties keep the
		/// earlier preset: current 5 against values 3 and 7 keeps the first. Throws if a preset
		/// lacks the property or has a non-numeric value, or if the sequence is empty.
		/// </summary>
		protected static TPreset ClosestPresetForCondition(IEnumerable<KeyValuePair<TPreset, IEnumerable<KeyValuePair<string, string>>>> presetDefaults, string propertyName, decimal currentPropertyValue) =>
			presetDefaults.Select(kv => new KeyValuePair<TPreset, decimal>(
				key: kv.Key,
				value: Math.Abs(decimal.Parse(
					kv.Value.First(prop => prop.Key == propertyName).Value, CultureInfo.InvariantCulture
				) - currentPropertyValue)
			)).Aggregate((prev, cur) => cur.Value < prev.Value ? cur : prev).Key;

		/// <summary>
		/// Returns every preset whose defaults hold propertyName with exactly currentPropertyValue,
		/// compared as strings, so "1.0" does not match "1".
		/// </summary>
		protected static IEnumerable<TPreset> AllPresetsForCondition(Dictionary<TPreset, IEnumerable<KeyValuePair<string, string>>> presetDefaults, string propertyName, string currentPropertyValue) =>
			presetDefaults.Where(kv => FilterProperty(kv.Value, propertyName, currentPropertyValue)).Select(arg => arg.Key);
		private static bool FilterProperty(IEnumerable<KeyValuePair<string, string>> defaults, string propertyName, string currentPropertyValue) =>
			defaults.Where(kv => kv.Key == propertyName && kv.Value == currentPropertyValue).Any();

		internal IEnumerable<TPreset> AllPossiblePresets => (TPreset[]) Enum.GetValues(typeof(TPreset));
	}
}
