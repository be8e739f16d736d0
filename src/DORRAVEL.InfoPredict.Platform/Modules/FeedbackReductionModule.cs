/*
 * Builds feedback reduction defaults for a program from a two-part preset, an AFS on/off flag plus
 * a DFBC mode, and reads such a preset back from a device's property data. GetDefaults either
 * takes a given preset or derives one per program, then GetFeaturesForCondition yields the model's
 * base AFS features, an optional adaptation-exponent feature, the AFS and DFBC enable flags and a
 * DFBC mode feature, each expanded into key/value defaults. CurrentClosestPreset goes the other
 * way, reading the AFS enabled, DFBC enabled and DFBC mode keys. IsPresetSupported checks only the
 * DFBC part against the presets the platform allows.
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
using DynamicHearing.Eulear.EulearApi.PropertyItems.Choices;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.AFS;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.DFBC;


namespace DORRAVEL.InfoPredict.Platform.Modules
{
    /// <summary>
    /// Module to handle data sets required for the DFC settings of the specified hearing aids
    /// </summary>
    internal class FeedbackReductionModule : Module<FeedbackReductionSupport>, IProgramModule<FeedbackReductionPreset>
    {
        public FeedbackReductionModule( Model hearingAidModel ) : base( hearingAidModel )
        {
        }

        /// <summary>
        /// Get the afs support info
        /// </summary>
        private IEnumerable<FeedbackReductionSupport> GetBaseAfsSupportInfo()
        {
            // Spirit models yield a common feature plus a bin-count variant (128 bins versus any
            // other count); otherwise Symphony, or Voyageur and None, each give one feature, and
            // any other downgrade level yields nothing here.
            if ( Model.DspPlatform == HearingAidPlatform.Spirit )
            {
                yield return FeedbackReductionSupport.AfsEzairoCommon;
                yield return Model.FftBinCount == 128 ? FeedbackReductionSupport.AfsEzairo128Bin : FeedbackReductionSupport.AfsEzairo64Bin;
            }
            else if ( Model.DowngradeLevel == DowngradeLevel.Symphony ) yield return FeedbackReductionSupport.AfsSymphony;
            else if ( Model.DowngradeLevel == DowngradeLevel.Voyageur || Model.DowngradeLevel == DowngradeLevel.None )
                yield return FeedbackReductionSupport.AfsVoyageur;
        }

        /// <summary>
        /// Minimum firmware versions for the adaptation exponent on two model codes; Version
        /// compares major, minor, then build.
        /// </summary>
        private static readonly Version Three_One_Sixteen = new Version( 3, 1, 16 );
        private static readonly Version Four_One_Seven = new Version( 4, 1, 7 );

        /// <summary>
        /// True for two model codes at or above their own firmware minimum, for the Ezairo model
        /// code at any firmware, and for one marketing model regardless of model code.
        /// </summary>
        private bool SupportsDfbcAdaptionExponent =>
            ( ( Model.DorravelCode == DorravelModelCode.BoxhornDirect && Model.FirmwareVersion >= Three_One_Sixteen ) ||
              ( Model.DorravelCode == DorravelModelCode.Hannibal && Model.FirmwareVersion >= Four_One_Seven ) ||
              Model.DorravelCode == DorravelModelCode.Ezairo ||
              Model.MarketingModel == MarketingModel.ArmarisBtDedicated );

        /// <summary>
        /// Off and any unlisted value fall to the FastStrong mode, so a mode feature is emitted
        /// even when DFBC is disabled.
        /// </summary>
        private static FeedbackReductionSupport GetDfbcModeSupportInfo( DfbcPresets preset )
        {
            switch ( preset )
            {
                case DfbcPresets.FastStrong: return FeedbackReductionSupport.DfbcFastStrong;
                case DfbcPresets.FastWeak: return FeedbackReductionSupport.DfbcFastWeak;
                case DfbcPresets.SlowStrong: return FeedbackReductionSupport.DfbcSlowStrong;
                case DfbcPresets.SlowWeak: return FeedbackReductionSupport.DfbcSlowWeak;
                case DfbcPresets.Fast: return FeedbackReductionSupport.DfbcFast;
                case DfbcPresets.Slow: return FeedbackReductionSupport.DfbcSlow;
                default: return FeedbackReductionSupport.DfbcFastStrong;
            }
        }

        /// <summary>
        /// The yield order fixes the order of the flattened defaults; the mode feature follows the
        /// DFBC enable flag even for Off.
        /// </summary>
        protected IEnumerable<FeedbackReductionSupport> GetFeaturesForCondition( ProgramCode program, FeedbackReductionPreset preset )
        {
            foreach ( var info in GetBaseAfsSupportInfo() ) yield return info;
            if ( SupportsDfbcAdaptionExponent ) yield return FeedbackReductionSupport.DfbcAdaptationExponent;
            yield return preset.AfsEnabled ? FeedbackReductionSupport.AfsEnabled : FeedbackReductionSupport.AfsDisabled;
            yield return preset.DfbcPreset == DfbcPresets.Off ? FeedbackReductionSupport.DfbcDisabled : FeedbackReductionSupport.DfbcEnabled;
            yield return GetDfbcModeSupportInfo( preset.DfbcPreset );
        }

        #region IProgramModule Interface

        /// <summary>
        /// Off and both Strong presets on every platform, the two Weak presets too except on
        /// Edenburg; Slow and Fast never appear, so IsPresetSupported rejects them although
        /// CurrentClosestPreset can return them.
        /// </summary>
        IEnumerable<DfbcPresets> SupportedDfbcPresets
        {
            get
            {
                yield return DfbcPresets.Off;
                yield return DfbcPresets.SlowStrong;
                yield return DfbcPresets.FastStrong;
                if ( Model.DspPlatform != HearingAidPlatform.Edenburg )
                {
                    yield return DfbcPresets.SlowWeak;
                    yield return DfbcPresets.FastWeak;
                }
            }
        }

        #endregion

        #region Commands

        public IEnumerable<KeyValuePair<string, string>> GetDefaults( ProgramCode program, FeedbackReductionPreset preset ) =>
            GetFeaturesForCondition( program, preset ).SelectMany( GetDefaultsForFeature );

        public IEnumerable<KeyValuePair<string, string>> GetDefaults( ProgramCode program ) =>
            GetFeaturesForCondition( program, GetDefaultPreset( program ) ).SelectMany( GetDefaultsForFeature );

        /// <summary>
        /// Get the default feedback reduction preset for the given program.
        /// </summary>
        private FeedbackReductionPreset GetDefaultPreset( ProgramCode program )
        {
            // On telecoil, models whose manufacturer differs from the one checked here default to
            // AFS off and DFBC off; phone gets SlowStrong and every other program FastStrong, both
            // with AFS on.
            if ( program == ProgramCode.Telecoil && Model.Manufacturer != Manufacturer.DORRAVEL ) return new FeedbackReductionPreset( false, DfbcPresets.Off );
            return program == ProgramCode.Phone ? new FeedbackReductionPreset( true, DfbcPresets.SlowStrong ) : new FeedbackReductionPreset( true, DfbcPresets.FastStrong );
        }

        /// <summary>
        /// Dotted property paths read by IsPropertyDataGroupValid and CurrentClosestPreset.
        /// </summary>
        private string DfbcModuleModeKey => DfbcPropertyItemIds.DfbcModule + "." + DfbcPropertyItemIds.Mode;
        private string DfbcModuleEnabledKey => DfbcPropertyItemIds.DfbcModule + "." + DfbcPropertyItemIds.Enabled;
        private string AfsModuleEnabledKey => AfsPropertyItemIds.AfsModule + "." + AfsPropertyItemIds.Enabled;

        /// <summary>
        /// Always true, so CurrentClosestPreset's outcome depends only on whether the three keys
        /// are present.
        /// </summary>
        public bool IsModuleSupported { get { return true; } }

        internal bool IsPropertyDataGroupValid( PropertyGroup dataRoot ) =>
            dataRoot.HasChildPropertyItem( DfbcModuleModeKey ) && dataRoot.HasChildPropertyItem( DfbcModuleEnabledKey ) && dataRoot.HasChildPropertyItem( AfsModuleEnabledKey );

        public FeedbackReductionPreset CurrentClosestPreset( PropertyGroup dataRoot, ProgramCode progCode )
        {
            if ( IsModuleSupported && IsPropertyDataGroupValid( dataRoot ) )
            {
                var afsEnabled = dataRoot[AfsModuleEnabledKey].AsBool();
                var dfbcEnabled = dataRoot[DfbcModuleEnabledKey].AsBool();
                // The mode string is parsed only when DFBC is enabled; a disabled DFBC reads as
                // Off whatever mode is stored.
                var dfbModeSelection = dfbcEnabled ? DfbcPresetForDfbcModeChoice( dataRoot[DfbcModuleModeKey].ValueAsString() ) : DfbcPresets.Off;
                return new FeedbackReductionPreset( afsEnabled, dfbModeSelection );
            }
            
            // Missing keys fall back to AFS off and DFBC off.
            return DefaultNotSupportedPreset;
        }

        /// <summary>
        /// A new preset instance is built on each access.
        /// </summary>
        internal FeedbackReductionPreset DefaultNotSupportedPreset =>
            new FeedbackReductionPreset( false, DfbcPresets.Off );

        /// <summary>
        /// The AFS flag plays no part; e.g. AFS off with SlowWeak is supported on every platform
        /// except Edenburg.
        /// </summary>
        public bool IsPresetSupported( FeedbackReductionPreset preset )
        {
            return SupportedDfbcPresets.Contains( preset.DfbcPreset );
        }

        #endregion

        /// <summary>
        /// Compares the stored choice identifier with each known DFBC mode choice by ordinal,
        /// case-sensitive string Equals; null or an unrecognised identifier maps to FastStrong.
        /// </summary>
        private DfbcPresets DfbcPresetForDfbcModeChoice( string dfbModeChoice )
        {
            if ( dfbModeChoice != null )
            {
                if ( dfbModeChoice.Equals( DfbcModeChoice.SlowStrongDfbc.ChoiceIdentifier ) ) return DfbcPresets.SlowStrong;
                if ( dfbModeChoice.Equals( DfbcModeChoice.SlowWeakDfbc.ChoiceIdentifier ) ) return DfbcPresets.SlowWeak;
                if ( dfbModeChoice.Equals( DfbcModeChoice.FastWeakDfbc.ChoiceIdentifier ) ) return DfbcPresets.FastWeak;
                if ( dfbModeChoice.Equals( DfbcModeChoice.FastStrongDfbc.ChoiceIdentifier ) ) return DfbcPresets.FastStrong;
                if ( dfbModeChoice.Equals( DfbcModeChoice.SlowFbc.ChoiceIdentifier ) ) return DfbcPresets.Slow;
                if ( dfbModeChoice.Equals( DfbcModeChoice.FastFbc.ChoiceIdentifier ) ) return DfbcPresets.Fast;
            }

            return DfbcPresets.FastStrong;
        }
    }
}
