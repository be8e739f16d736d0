/*
 * Supplies WNR defaults for each hearing program, and maps stored device data back to a WnrPresets
 * value. GetDefaults picks a preset from the program code and the downgrade level.
 * GetFeaturesForCondition turns that preset into an enable flag, an optional dual-mic threshold
 * and one preset feature, and GetDefaultsForFeature expands them. ClosestPreset works in reverse,
 * narrowing the candidates on the stored enabled value and then on the stored suppression
 * strength. The static IsWnrExists and IsWnrSupported checks hold the platform and downgrade rules
 * and can be called with any Model.
 */
using DORRAVEL.Eulear.PropertyItems;
using DORRAVEL.InfoPredict.Defaults;
using DORRAVEL.Models.Fitting;
using System;
using System.Collections.Generic;
using System.Linq;

using DynamicHearing.Eulear.EulearApi;
using DynamicHearing.Eulear.EulearApi.PropertyItems;

using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.WNR;

namespace DORRAVEL.InfoPredict.Platform.Modules
{
    internal class WnrModule : EnumPresetModule<WnrModuleSupport, WnrPresets>
    {
        WnrModuleSupport[] basicSupport = new[] 
                                            {
                                                WnrModuleSupport.Disabled,
                                                WnrModuleSupport.WnrPresetMedium,
                                                WnrModuleSupport.WnrPresetStrong,
                                                WnrModuleSupport.WnrPresetVeryStrong,
                                                WnrModuleSupport.WnrPresetVeryWeak,
                                                WnrModuleSupport.WnrPresetWeak
                                            };
        internal WnrModule(Model model)
            : base(model)
        {
        }

        internal static bool IsWnrExists(Model model)
        {
            return model.DspPlatform != HearingAidPlatform.Jaguar;
        }

        /// <summary>
        /// A supported module always exists, but a Voyageur model has WNR and is still treated as
        /// not supported.
        /// </summary>
        internal static bool IsWnrSupported(Model model)
        {
            return IsWnrExists(model) && model.DowngradeLevel != Models.Device.DowngradeLevel.Voyageur;
        }

        private bool IsModuleAvailable => IsWnrExists(Model);

        public override bool IsModuleSupported => IsWnrSupported(Model);

        /// <summary>
        /// Jaguar accepts no preset, Voyageur accepts only Off, and other models accept any defined
        /// enum value.
        /// </summary>
        public override bool IsPresetSupported(WnrPresets preset)
        {
            if (!IsWnrExists(Model))
                return false;
            if (!IsWnrSupported(Model))
                return preset == WnrPresets.Off;
            return Enum.IsDefined(typeof(WnrPresets), preset);
        }

        public override IEnumerable<KeyValuePair<string, string>> GetDefaults(ProgramCode program)
        {
            return GetFeaturesForCondition(program, GetPresetForProgram(program)).SelectMany(GetDefaultsForFeature);
        }

        private WnrPresets GetPresetForProgram(ProgramCode program)
        {
            switch (program)
            {
                // Example: Quieting is Medium unless the downgrade level is EReserved8, in which
                // case it is Off; XShape is VeryStrong, and unlisted programs default to Medium.
                case ProgramCode.Quieting:
                    return Model.DowngradeLevel != Models.Device.DowngradeLevel.EReserved8 ? WnrPresets.Medium : WnrPresets.Off;
                case ProgramCode.XShape:
                    return WnrPresets.VeryStrong;
                case ProgramCode.Music:
                case ProgramCode.Quieting_Near:
                case ProgramCode.Small_Room:
                case ProgramCode.Video_Theatre:
                    return WnrPresets.Off;
                default:
                    return WnrPresets.Medium;
            }
        }

        protected override IEnumerable<WnrModuleSupport> GetFeaturesForCondition(ProgramCode program, WnrPresets preset)
        {
            if (!this.IsModuleAvailable)
                yield break;

            // Off, or any preset on an unsupported model, writes WnrModuleDisabled.
            yield return this.IsModuleSupported && preset != WnrPresets.Off ? WnrModuleSupport.WnrModuleEnabled : WnrModuleSupport.WnrModuleDisabled;

            // Ezairo models get DualMicThreshold between the enable flag and the preset feature.
            if (this.Model.DspPlatform == HearingAidPlatform.Ezairo)
                yield return WnrModuleSupport.DualMicThreshold;

            switch (preset)
            {
                case WnrPresets.VeryWeak:
                    yield return WnrModuleSupport.WnrPresetVeryWeak;
                    break;
                case WnrPresets.Weak:
                    yield return WnrModuleSupport.WnrPresetWeak;
                    break;
                // Off shares the Medium preset feature, so Off and Medium differ only in the
                // enable flag, which is why ClosestPreset filters on the enabled key first.
                case WnrPresets.Off:
                case WnrPresets.Medium:
                    yield return WnrModuleSupport.WnrPresetMedium;
                    break;
                case WnrPresets.Strong:
                    yield return WnrModuleSupport.WnrPresetStrong;
                    break;
                case WnrPresets.VeryStrong:
                    yield return WnrModuleSupport.WnrPresetVeryStrong;
                    break;
            }
        }

        private string ModuleEnabledKey => WnrPropertyItemIds.WnrModule + "." + WnrPropertyItemIds.Enabled;

        private string ModuleSuppressionStrengthKey => WnrPropertyItemIds.WnrModule + "." + WnrPropertyItemIds.SuppressionStrength;

        internal override WnrPresets DefaultNotSupportedPreset => WnrPresets.Off;

        internal override bool IsPropertyDataGroupValid(PropertyGroup dataRoot)
        {
            return dataRoot.HasChildPropertyItem(ModuleEnabledKey)
                && dataRoot.HasChildPropertyItem(ModuleSuppressionStrengthKey);
        }

        protected override WnrPresets ClosestPreset(Dictionary<WnrPresets, IEnumerable<KeyValuePair<string, string>>> presetDict, PropertyGroup dataRoot, ProgramCode progCode)
        {
            var validPresets = AllPresetsForCondition(presetDict, ModuleEnabledKey, dataRoot[ModuleEnabledKey].ValueAsString());

            if (validPresets.Count() == 1)
                return validPresets.First();

            // ToDictionary runs before the assignment, so the lambda still reads the original
            // dictionary rather than the narrowed one.
            presetDict = presetDict.Where(kv => validPresets.Contains(kv.Key))
                .ToDictionary(kv => kv.Key, kv => presetDict[kv.Key]);

            var targetString = dataRoot[ModuleSuppressionStrengthKey].ValueAsString();

            // Among the presets that share the enabled value, candidates are matched on the stored
            // suppression strength string through AllPresetsForCondition, and the first match is
            // returned.
            return AllPresetsForCondition(presetDict, ModuleSuppressionStrengthKey, targetString).First();
        }
    }
}
