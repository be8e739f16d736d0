/*
 * Selects which ENR support features apply to a hearing aid model and program, and maps a device's
 * stored property data back to the nearest ENR preset. GetDefaults picks a default preset per
 * program, GetFeaturesForCondition turns program and preset into an ordered feature sequence
 * (enable flag, module, max attenuation, channel layout, expansion ratio, noise thresholds, SASF),
 * and each feature is expanded through GetDefaultsForFeature and flattened into key/value pairs.
 * Platform, downgrade level, FFT bin count and firmware version choose between feature variants.
 * ClosestPreset and IsPropertyDataGroupValid read back the same dotted property keys that the key
 * properties near the end build.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORRAVEL.Eulear.PropertyItems;
using DORRAVEL.InfoPredict.Defaults;
using DORRAVEL.Models.Device;
using DORRAVEL.Models.Fitting;
using DynamicHearing.Eulear.EulearApi;
using DynamicHearing.Eulear.EulearApi.PropertyItems;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.ENR;

namespace DORRAVEL.InfoPredict.Platform.Modules
{
    /// <summary>
    /// Module to handle data sets required for the ENR values of the specified hearing aids
    /// </summary>
    internal class ENRModule : EnumPresetModule<EnrModuleSupport, EnrPresets>
    {
        /// <summary>
        /// Firmware major version that, together with a minimum of 4.1.7, selects the Zing
        /// expansion transition ratio in GetNonTelecoilNoiseReduction.
        /// </summary>
        private const int FacettMajorVersion = 4;
        internal ENRModule( Model model ) : base( model )
        {
        }

        /// <inheritdoc />
        public override bool IsPresetSupported( EnrPresets preset ) =>
            IsModuleExists && ( !IsModuleSupported ? preset == EnrPresets.Off : AllPossiblePresets.Contains( preset ) );

        /// <inheritdoc />
        public override IEnumerable<KeyValuePair<string, string>> GetDefaults( ProgramCode program ) =>
            GetFeaturesForCondition( program, GetDefaultPresetForProgram( program ) ).SelectMany( GetDefaultsForFeature );

        /// <summary>
        /// Default preset per program: Off for phone and all three streaming programs, High or
        /// Medium for telecoil depending on IsDorravelOrSymphony, and Medium for every other
        /// program, including NoiseReduction.
        /// </summary>
        private EnrPresets GetDefaultPresetForProgram( ProgramCode program )
        {
            switch ( program )
            {
                case ProgramCode.Phone: return EnrPresets.Off;
                // IsDorravelOrSymphony is an OR, so a model at the Symphony downgrade level gets
                // High here whatever its manufacturer.
                case ProgramCode.Telecoil: return IsDorravelOrSymphony ? EnrPresets.High : EnrPresets.Medium;
                case ProgramCode.StreamingPhone:
                case ProgramCode.StreamingTv:
                case ProgramCode.StreamingAudio: return EnrPresets.Off;
                default: return EnrPresets.Medium;
            }
        }

        /// <summary>
        /// Whether ENR is supported in the given device.
        /// </summary>
        private bool IsModuleExists => Model.DspPlatform != HearingAidPlatform.Edenburg;

        /// <inheritdoc />
        public override bool IsModuleSupported => IsModuleExists && Model.DowngradeLevel != DowngradeLevel.Voyageur;

        private bool IsDorravelOrSymphony => Model.Manufacturer == Manufacturer.DORRAVEL || Model.DowngradeLevel == DowngradeLevel.Symphony;

        /// <summary>
        /// Picks the channel layout feature from the FFT bin count: 32 bins split by downgrade
        /// level, 64 bins split by whether the platform is Spirit, and 128 bins has a single
        /// layout.
        /// </summary>
        private EnrModuleSupport GetChannelSupportInfo()
        {
            switch ( Model.FftBinCount )
            {
                case 32: return Model.DowngradeLevel == DowngradeLevel.Voyageur ? EnrModuleSupport.EnrChannelsWolverine32BinsVoyageur : EnrModuleSupport.EnrChannelsWolverine32BinsSymphony;
                case 64: return Model.DspPlatform != HearingAidPlatform.Spirit ? EnrModuleSupport.EnrChannelsWolverine64Bins : EnrModuleSupport.EnrChannelsEzairo;
                case 128: return EnrModuleSupport.EnrChannelsEzairo128;
                // GetFeaturesForCondition is an iterator, so this throws only when enumeration
                // reaches the channel layout, after the enable, module and attenuation features
                // have already been yielded.
                default: throw new InvalidOperationException( "Unable to specify ENR channel layout for non-standard FFT bin count" );
            }
        }

        /// <summary>
        /// Version thresholds compared against Model.FirmwareVersion; System.Version orders by
        /// major, minor, then build, so 4.1.10 counts as at least 4.1.7.
        /// </summary>
        private static readonly Version Four_One_Seven = new Version( 4, 1, 7 );
        private static readonly Version EnrConstantSpeechAdaptionVersion = new Version( 2, 1, 8 );

        private EnrModuleSupport GetNonTelecoilNoiseReduction()
        {
            // Both tests are needed: firmware 5.0.0 passes the 4.1.7 minimum but fails the
            // major-version check, so only 4.x firmware from 4.1.7 upward gets the Zing ratio.
            return Model.FirmwareVersion.Major == FacettMajorVersion && Model.FirmwareVersion >= Four_One_Seven
                ? EnrModuleSupport.EnrZingNoiseReductionExpansionTransitionRatio
                : EnrModuleSupport.EnrNormalNoiseReductionExpansionTransitionRatio;
        }

        /// <summary>
        /// The Spirit platform is checked first regardless of firmware; otherwise firmware up to
        /// and including 2.1.8 gets the single variant, and newer firmware splits by downgrade
        /// level, with every non-Symphony level taking the Voyageur variant.
        /// </summary>
        private EnrModuleSupport GetSasfSupportInfo()
        {
            if ( Model.DspPlatform == HearingAidPlatform.Spirit ) return EnrModuleSupport.EnrSASFMultipleEzairo;
            if ( Model.FirmwareVersion <= EnrConstantSpeechAdaptionVersion ) return EnrModuleSupport.EnrSASFSingle;
            return Model.DowngradeLevel == DowngradeLevel.Symphony ? EnrModuleSupport.EnrSASFMultipleWolverineSymphony : EnrModuleSupport.EnrSASFMultipleWolverineVoyageur;
        }

        /// <inheritdoc />
        protected override IEnumerable<EnrModuleSupport> GetFeaturesForCondition( ProgramCode program, EnrPresets preset )
        {
            // Platforms without the module yield nothing, so GetDefaults returns an empty sequence
            // for them.
            if ( !IsModuleExists ) yield break;
            // Disabled when the device does not support the module (Voyageur downgrade) or the
            // preset is Off, otherwise Enabled.
            yield return IsModuleSupported && preset != EnrPresets.Off ? EnrModuleSupport.EnrModuleEnabled : EnrModuleSupport.EnrModuleDisabled;
            yield return EnrModuleSupport.EnrModule;
            switch ( preset )
            {
                case EnrPresets.Low: yield return EnrModuleSupport.EnrPresetMaxAttenuationLow; break;
                case EnrPresets.Off:
                // Off shares the Medium max attenuation feature, so the enable flag above is what
                // tells the two apart; a preset outside these cases yields no attenuation feature.
                case EnrPresets.Medium: yield return EnrModuleSupport.EnrPresetMaxAttenuationMedium; break;
                case EnrPresets.High: yield return EnrModuleSupport.EnrPresetMaxAttenuationHigh; break;
                case EnrPresets.VeryHigh: yield return EnrModuleSupport.EnrPresetMaxAttenuationVeryHigh; break;
                case EnrPresets.Extreme: yield return EnrModuleSupport.EnrPresetMaxAttenuationExtreme; break;
            }
            yield return GetChannelSupportInfo();
            // Telecoil programs on models passing IsDorravelOrSymphony get the 1.0 expansion
            // ratio; every other case uses the firmware-dependent choice.
            yield return program == ProgramCode.Telecoil && IsDorravelOrSymphony ? EnrModuleSupport.EnrExpansionTransitionRatio1_0 : GetNonTelecoilNoiseReduction();
            foreach ( var noiseThreshold in GetAllNoiseThresholdSupportInfos( program ) ) yield return noiseThreshold;
            yield return GetSasfSupportInfo();
        }

        /// <summary>
        /// Spirit models yield an upper threshold plus one noise threshold, where the noise program
        /// on three listed marketing models takes a dedicated threshold instead of the generic one;
        /// other platforms yield a single threshold chosen by downgrade level.
        /// </summary>
        private IEnumerable<EnrModuleSupport> GetAllNoiseThresholdSupportInfos( ProgramCode program )
        {
            if ( Model.DspPlatform == HearingAidPlatform.Spirit )
            {
                yield return EnrModuleSupport.EnrUpperNoiseThresholdEzairo;
                if ( program == ProgramCode.NoiseReduction )
                {
                    // the armaris and opus do want a special treatment for this case
                    if ( Model.MarketingModel == MarketingModel.ArmarisBtHp ||
                         Model.MarketingModel == MarketingModel.OpusBtHp ||
                         Model.MarketingModel == MarketingModel.ArmarisBtDedicated )
                    {
                        yield return EnrModuleSupport.EnrNoiseThresholdNoiseProgramOpusFacett;
                        // Stops here so the generic Ezairo threshold below is not also yielded.
                        yield break;
                    }
                }

                yield return EnrModuleSupport.EnrNoiseThresholdEzairo;
                yield break;
            }

            if ( Model.DowngradeLevel == DowngradeLevel.Symphony )
            {
                yield return EnrModuleSupport.EnrNoiseThresholdWolverineSymphony;
            }
            else
            {
                yield return EnrModuleSupport.EnrNoiseThresholdWolverineVoyageur;
            }
        }

        /// <inheritdoc />
        protected override EnrPresets ClosestPreset( Dictionary<EnrPresets, IEnumerable<KeyValuePair<string, string>>> presetDict,
            PropertyGroup dataRoot, ProgramCode progCode )
        {
            // Narrows the candidates to presets whose defaults match the device's current enabled
            // value; a single survivor wins without looking at attenuation.
            var validPresets = AllPresetsForCondition( presetDict, ModuleEnabledKey, dataRoot[ModuleEnabledKey].ValueAsString() );
            // Otherwise the choice among the remaining presets uses channel 0's max attenuation
            // read as a decimal; filtering on the enabled value first matters because Off and
            // Medium carry the same attenuation feature.
            return validPresets.Count() == 1
                ? validPresets.First()
                : ClosestPresetForCondition( presetDict.Where( kv => validPresets.Contains( kv.Key ) ), ModuleMaxAttenuationKey, dataRoot[ModuleMaxAttenuationKey].GetDecimal() );
        }

        /// <summary>
        /// Reads the active channel count as a numeric value and casts it to int; it sets how many
        /// per-channel keys IsPropertyDataGroupValid demands.
        /// </summary>
        private int ChannelCount( PropertyGroup dataRoot ) => (int)dataRoot[ModuleNumberOfActiveChannelsKey].AsNumeric().Value;

        private IEnumerable<string> ChannelMaxAttenuationIds( PropertyGroup dataRoot )
        {
            // One key per channel index, e.g. a count of 3 gives keys for channels 0, 1 and 2 in
            // the same dotted form as ModuleMaxAttenuationKey.
            return Enumerable.Range( 0, ChannelCount( dataRoot ) ).Select(
                i => $"{EnrPropertyItemIds.EnrModule}.{EnrPropertyItemIds.Channels}.{i}.{EnrPropertyItemIds.MaxAttenuation_dB}" );
        }

        /// <summary>
        /// Dotted paths into the property group; ModuleMaxAttenuationKey always points at channel
        /// 0.
        /// </summary>
        private string ModuleEnabledKey => EnrPropertyItemIds.EnrModule + "." + EnrPropertyItemIds.Enabled;
        private string ModuleMaxAttenuationKey => EnrPropertyItemIds.EnrModule + "." + EnrPropertyItemIds.Channels + ".0." + EnrPropertyItemIds.MaxAttenuation_dB;
        private string ModuleNumberOfActiveChannelsKey => EnrPropertyItemIds.EnrModule + "." + EnrPropertyItemIds.NumberOfActiveChannels;

        internal override EnrPresets DefaultNotSupportedPreset => EnrPresets.Off;

        /// <summary>
        /// Valid only if the enabled, channel 0 attenuation and channel count keys exist and every
        /// channel below the count has its attenuation key; &amp;&amp; short-circuits, so
        /// ChannelCount reads the count only after its key is confirmed.
        /// </summary>
        internal override bool IsPropertyDataGroupValid( PropertyGroup dataRoot ) =>
            dataRoot.HasChildPropertyItem( ModuleEnabledKey ) &&
            dataRoot.HasChildPropertyItem( ModuleMaxAttenuationKey ) &&
            dataRoot.HasChildPropertyItem( ModuleNumberOfActiveChannelsKey ) &&
            ChannelMaxAttenuationIds( dataRoot ).All( arg => dataRoot.HasChildPropertyItem( arg ) );
    }
}
