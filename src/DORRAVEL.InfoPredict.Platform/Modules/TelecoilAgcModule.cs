/*
 * Supplies telecoil AGC defaults for each program, and maps stored device data back to a
 * TelecoilAGCPresets value. Only Ezairo models from the manufacturer checked in IsModuleSupported,
 * excluding HT91590, get any features; unsupported models yield nothing and accept no preset.
 * GetDefaults picks Enabled only for Small_Room on models that pass IsEnabledForModel.
 * GetFeaturesForCondition puts program-dependent gain and falling-time features ahead of the
 * preset feature. ClosestPreset reads only the enabled property.
 */
using DORRAVEL.Models.Device;
using DORRAVEL.Models.Fitting;
using System.Collections.Generic;
using System.Linq;

using DynamicHearing.Eulear.EulearApi;
using DynamicHearing.Eulear.EulearApi.PropertyItems;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.TelecoilAGC;

using DORRAVEL.Eulear.PropertyItems;
using DORRAVEL.InfoPredict.Defaults;

namespace DORRAVEL.InfoPredict.Platform.Modules
{
    internal class TelecoilAgcModule : EnumPresetModule<TelecoilAgcModuleSupport, TelecoilAGCPresets>
    {
        internal TelecoilAgcModule(Model model)
            : base(model)
        {
        }

        public override bool IsModuleSupported
            => this.Model.DspPlatform == HearingAidPlatform.Ezairo
            && this.Model.Manufacturer == Manufacturer.Siemens
            && this.Model.MarketingModel != MarketingModel.HT91590;

        /// <summary>
        /// Supported models with the excluded DorravelCode still get the module features, but their
        /// default is always Disabled.
        /// </summary>
        internal bool IsEnabledForModel => IsModuleSupported && this.Model.DorravelCode != DorravelModelCode.Insio_2400;

        public override bool IsPresetSupported(TelecoilAGCPresets preset)
        {
            if (!IsModuleSupported)
                return false;
            // Any defined enum value is accepted, while a value cast from an undefined integer is
            // rejected.
            return System.Enum.IsDefined(typeof(TelecoilAGCPresets), preset);
        }

        internal override TelecoilAGCPresets DefaultNotSupportedPreset => TelecoilAGCPresets.Disabled;

        protected override IEnumerable<TelecoilAgcModuleSupport> GetFeaturesForCondition(ProgramCode programCode, TelecoilAGCPresets telecoilAgcPreset)
        {
            if (!this.IsModuleSupported)
                yield break;

            yield return TelecoilAgcModuleSupport.TelecoilAgcModule;

            // Example: Small_Room gets MaximumGain_06 and FallingLevelTime10K, and every other
            // program gets MaximumGain_10 and FallingLevelTime6K.
            if (programCode == ProgramCode.Small_Room)
            {
                yield return TelecoilAgcModuleSupport.MaximumGain_06;
                yield return TelecoilAgcModuleSupport.FallingLevelTime10K;
            }
            else
            {
                yield return TelecoilAgcModuleSupport.MaximumGain_10;
                yield return TelecoilAgcModuleSupport.FallingLevelTime6K;
            }

            // Preset values other than Disabled and Enabled add no preset feature.
            switch (telecoilAgcPreset)
            {
                case TelecoilAGCPresets.Disabled:
                    yield return TelecoilAgcModuleSupport.Disabled;
                    break;
                case TelecoilAGCPresets.Enabled:
                    yield return TelecoilAgcModuleSupport.Enabled;
                    break;
            }
        }

        public override IEnumerable<KeyValuePair<string, string>> GetDefaults(ProgramCode program)
        {
            return this.GetFeaturesForCondition(program, this.GetDefaultPreset(program)).SelectMany(GetDefaultsForFeature);
        }

        private TelecoilAGCPresets GetDefaultPreset(ProgramCode program)
        {
            if (!IsEnabledForModel)
                return TelecoilAGCPresets.Disabled;
            return program == ProgramCode.Small_Room? TelecoilAGCPresets.Enabled : TelecoilAGCPresets.Disabled;
        }

        /// <summary>
        /// Static field computed once and shared by ClosestPreset and IsPropertyDataGroupValid, so
        /// both test the same key.
        /// </summary>
        private static readonly string TelecoilAgcEnabledIdentifier =
            TelecoilAgcPropertyItemIds.TelecoilAgcModule + "." + TelecoilAgcPropertyItemIds.Enabled;

        protected override TelecoilAGCPresets ClosestPreset(Dictionary<TelecoilAGCPresets, IEnumerable<KeyValuePair<string, string>>> presetDict, PropertyGroup dataRoot, ProgramCode progCode)
        {
            // Presets are matched only on the stored enabled string; zero matches or several
            // matches fall back to Disabled.
            var validPresets = AllPresetsForCondition(presetDict, TelecoilAgcEnabledIdentifier, dataRoot[TelecoilAgcEnabledIdentifier].ValueAsString());

            if (validPresets.Count() == 1)
                return validPresets.First();

            return DefaultNotSupportedPreset;
        }

        internal override bool IsPropertyDataGroupValid(PropertyGroup dataRoot)
        {
            return dataRoot.HasChildPropertyItem(TelecoilAgcEnabledIdentifier);
        }
    }
}
