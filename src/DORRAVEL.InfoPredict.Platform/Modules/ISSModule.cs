/*
 * Supplies ISS default property values for each hearing program, and maps stored device data back
 * to an IssPresets value. GetDefaults picks a preset from the program code.
 * GetFeaturesForCondition turns that preset into an enable flag plus one preset feature, and
 * GetDefaultsForFeature expands those into key/value pairs. In the other direction, ClosestPreset
 * narrows the candidates by the stored enabled value and then by the stored threshold. Jaguar
 * models get no ISS features at all, and Voyageur downgrade models get the features but only as
 * disabled.
 */
using DORRAVEL.Eulear.PropertyItems;
using DORRAVEL.InfoPredict.Defaults;
using DORRAVEL.Models.Fitting;
using System;
using System.Collections.Generic;
using System.Linq;

using DynamicHearing.Eulear.EulearApi;
using DynamicHearing.Eulear.EulearApi.PropertyItems;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.ISS;

namespace DORRAVEL.InfoPredict.Platform.Modules
{
    internal class ISSModule : EnumPresetModule<IssModuleSupport, IssPresets>
    {
        internal ISSModule(Model model)
            : base(model)
        {
        }

        /// <summary>
        /// Existence depends only on the platform, while IsModuleSupported adds the downgrade
        /// check, so a supported module always exists but an existing one may be unsupported.
        /// </summary>
        private bool IsModuleExists => Model.DspPlatform != HearingAidPlatform.Jaguar;

        public override bool IsModuleSupported => IsModuleExists && Model.DowngradeLevel != Models.Device.DowngradeLevel.Voyageur;

        protected override IEnumerable<IssModuleSupport> GetFeaturesForCondition(ProgramCode program, IssPresets preset)
        {
            if (!IsModuleExists)
                yield break;
            // The enable flag comes first, and it is IssModuleDisabled for Off and for every
            // preset on an unsupported model.
            yield return IsModuleSupported && preset != IssPresets.Off ? IssModuleSupport.IssModuleEnabled : IssModuleSupport.IssModuleDisabled;

            switch (preset)
            {
                case IssPresets.Medium:
                    yield return IssModuleSupport.IssPresetMedium;
                    break;
                // Off reuses the Low preset feature, so Off and Low differ only in the enable flag
                // written above.
                case IssPresets.Off:
                case IssPresets.Low:
                    yield return IssModuleSupport.IssPresetLow;
                    break;
                case IssPresets.High:
                    yield return IssModuleSupport.IssPresetHigh;
                    break;
            }
        }

        public override IEnumerable<KeyValuePair<string, string>> GetDefaults(ProgramCode program)
        {
            return this.GetFeaturesForCondition(program, GetDefaultPreset(program)).SelectMany(GetDefaultsForFeature);
        }

        private IssPresets GetDefaultPreset(ProgramCode program)
        {
            // Example: Music gets Off, so on a non-Jaguar model its defaults come from
            // IssModuleDisabled plus IssPresetLow; any other program gets Low, which is
            // IssModuleEnabled on supported models.
            if (program == ProgramCode.Music || program == ProgramCode.Video_Theatre || program == ProgramCode.Quieting_Near || program == ProgramCode.Study)
                return IssPresets.Off;
            return IssPresets.Low;
        }

        private string ModuleEnabledKey => IssPropertyItemIds.IssModule + "." + IssPropertyItemIds.Enabled;

        private string ModuleThresholdKey => IssPropertyItemIds.IssModule + "." + IssPropertyItemIds.Threshold_dBSPL;

        internal override bool IsPropertyDataGroupValid(PropertyGroup dataRoot)
        {
            return dataRoot.HasChildPropertyItem(ModuleEnabledKey)
                && dataRoot.HasChildPropertyItem(ModuleThresholdKey);
        }

        protected override IssPresets ClosestPreset(Dictionary<IssPresets, IEnumerable<KeyValuePair<string, string>>> presetDict, PropertyGroup dataRoot, ProgramCode progCode)
        {
            var validPresets = AllPresetsForCondition(presetDict, ModuleEnabledKey, dataRoot[ModuleEnabledKey].ValueAsString());

            // When exactly one preset shares the stored enabled value, it is the result; with zero
            // or several, the stored threshold decimal chooses among the entries that matched.
            if (validPresets.Count() == 1)
                return validPresets.First();

            return ClosestPresetForCondition(
                    presetDict.Where(kv => validPresets.Contains(kv.Key)),
                    ModuleThresholdKey,
                    dataRoot[ModuleThresholdKey].GetDecimal()
                );
        }

        public override bool IsPresetSupported(IssPresets preset)
        {
            if (!IsModuleExists)
                return false;
            // A downgraded model that still has the module accepts only Off.
            if (!IsModuleSupported)
                return preset == IssPresets.Off;
            return AllPossiblePresets.Contains(preset);
        }

        internal override IssPresets DefaultNotSupportedPreset => IssPresets.Off;
    }
}
