/*
 * Turns an input-module preset (input mode, polar pattern, adaptive flag, optional omni threshold)
 * into the InputModuleSupport features a device model needs, and reads a device's property tree
 * back into the closest matching preset. GetFeaturesForCondition is the hub: both GetDefaults
 * overloads pass its features through GetDefaultsForFeature, using either a caller's preset or one
 * built by GetDefaultPresetForProgram. Capability properties derived from Model (DDM,
 * mCADM/telecoil filter, telecoil, mic delay, front telecoil) decide which modes, patterns,
 * thresholds and features apply, so the same gates recur in validation, defaults and feature
 * lists. CurrentClosestPreset works in the other direction: it first checks the required keys with
 * IsPropertyDataGroupValid, then maps stored choice strings and the omni threshold number to enum
 * values.
 */
using DORRAVEL.Eulear.PropertyItems;
using DORRAVEL.InfoPredict.Defaults;
using DORRAVEL.Models.Device;
using DORRAVEL.Models.Fitting;
using DynamicHearing.Eulear.EulearApi.PropertyItems;
using DynamicHearing.Eulear.EulearApi.PropertyItems.Choices;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.DDM;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.Framework;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.MCADM;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.MixedMode;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORRAVEL.InfoPredict.Platform.Modules
{
    internal class InputModule : Module<InputModuleSupport>, IProgramModule<InputModuleData>
    {
        /// <summary>
        /// Features are produced lazily, so an unrecognised input mode, or a missing omni threshold
        /// on an mCADM-capable model, throws only when the result is enumerated, not when this
        /// method is called.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> GetDefaults(ProgramCode program, InputModuleData preset)
        {
            return GetFeaturesForCondition(program, preset).
                SelectMany(GetDefaultsForFeature);
        }

        /// <summary>
        /// Firmware thresholds compared against Model.FirmwareVersion. A Spirit model on 4.1.7 gets
        /// the extended mCADM adaptation time constant, and from 4.1.8 it also qualifies for mic
        /// delay.
        /// </summary>
        static readonly Version Four_One_Seven = new Version(0x4, 0x1, 0x7);
        static readonly Version Four_One_Eight = new Version(0x4, 0x1, 0x8);

        /// <summary>
        /// Patterns that IsPresetSupported accepts. TheatreHyperCardioid is added only on
        /// mCADM-capable models, and GetDdmPolarPattern folds it into the hyper-cardioid DDM
        /// feature.
        /// </summary>
        private IEnumerable<PolarPattern> AllPossiblePolarPatterns
        {
            get
            {
                yield return PolarPattern.BiDirectional;
                yield return PolarPattern.Cardioid;
                yield return PolarPattern.HyperCardioid;
                yield return PolarPattern.OmniDirectional;
                yield return PolarPattern.SuperCardioid;

                if (SupportsMcadmAndTelecoilFilter)
                {
                    yield return PolarPattern.TheatreHyperCardioid;
                }
            }
        }

        /// <summary>
        /// Front and rear mic modes are always accepted, and the others depend on the telecoil, DDM
        /// and mCADM gates. DaiMode and DualMicMode are never listed here, so IsPresetSupported
        /// rejects them, although GetInputModeSupport and CurrentClosestPreset can produce them.
        /// </summary>
        private IEnumerable<InputModePresets> AllPossibleInputModes
        {
            get
            {
                yield return InputModePresets.FrontMicMode;
                yield return InputModePresets.RearMicMode;
                if (SupportTelecoilMode) { yield return InputModePresets.TelecoilMode; }
                if (DDMModuleSupported) { yield return InputModePresets.DdmMode; }
                if (SupportsMcadmAndTelecoilFilter)
                {
                    yield return InputModePresets.McadmMode;
                    yield return InputModePresets.MixedMode;
                }
            }
        }

        /// <summary>
        /// Empty unless the model supports mCADM. IsPresetSupported treats that emptiness as the
        /// signal that omni thresholds do not apply.
        /// </summary>
        private IEnumerable<OmniThreshold> AllPossibleOmniThresholds
        {
            get
            {
                if (SupportsMcadmAndTelecoilFilter)
                {
                    yield return OmniThreshold.AllRounder;
                    yield return OmniThreshold.SpeechInNoise;
                    yield return OmniThreshold.SpeechInQuiet;
                }
            }
        }

        /// <summary>
        /// Omni threshold rule traced: without mCADM support the list is empty, so a null threshold
        /// passes (false || false == false) and a set one fails. With mCADM support a null
        /// threshold fails and a listed value passes.
        /// </summary>
        public bool IsPresetSupported(InputModuleData preset)
        {
            //The polar pattern and input mode must be supported
            var supportedMode = AllPossibleInputModes.Contains(preset.InputMode);
            var supportPolarPattern = AllPossiblePolarPatterns.Contains(preset.PolarPattern);
            //If there is an omni threshold, this module must support omni thresholds
            //If there is no omni threshold, this module must not support omni thresholds
            var omniThresholdSupported = (preset.OmniThreshold.HasValue &&
                AllPossibleOmniThresholds.Contains(preset.OmniThreshold.Value)) ||
                preset.OmniThreshold.HasValue == AllPossibleOmniThresholds.Any();

            return supportedMode && supportPolarPattern && omniThresholdSupported;
        }

        /// <summary>
        /// Front and rear mic modes count here alongside DualMicMode. The result chooses
        /// WnrDualMicEnabled or WnrDualMicDisabled in GetFeaturesForCondition.
        /// </summary>
        private static bool IsDualMicMode(InputModuleSupport support)
        {
            return support == InputModuleSupport.FrontMicMode ||
                support == InputModuleSupport.RearMicMode ||
                support == InputModuleSupport.DualMicMode;
        }

        /// <summary>
        /// Translates the preset enum one-to-one into the feature enum, with DaiMode becoming the
        /// DaiModule feature. Any other value throws ArgumentException, which surfaces while
        /// GetFeaturesForCondition is being enumerated.
        /// </summary>
        private InputModuleSupport GetInputModeSupport(InputModuleData preset)
        {
            switch (preset.InputMode)
            {
                case InputModePresets.FrontMicMode:
                    return InputModuleSupport.FrontMicMode;
                case InputModePresets.RearMicMode:
                    return InputModuleSupport.RearMicMode;
                case InputModePresets.TelecoilMode:
                    return InputModuleSupport.TelecoilMode;
                case InputModePresets.DdmMode:
                    return InputModuleSupport.DdmMode;
                case InputModePresets.McadmMode:
                    return InputModuleSupport.McadmMode;
                case InputModePresets.MixedMode:
                    return InputModuleSupport.MixedMode;
                case InputModePresets.DaiMode:
                    return InputModuleSupport.DaiModule;
                case InputModePresets.DualMicMode:
                    return InputModuleSupport.DualMicMode;
                default:
                    throw new ArgumentException("Could not return features for unrecognised input mode preset");
            }
        }

        /// <summary>
        /// Model is passed to the base class and read by every capability property below.
        /// </summary>
        internal InputModule(Model model) : base(model)
        {
        }

        /// <summary>
        /// Yields features in a fixed order: the mixed-mode module (always), front telecoil on the
        /// matching platform, the DDM block, the mCADM block, the input-mode feature, then the WNR
        /// dual-mic flag. Because this is an iterator, an exception from a helper occurs partway
        /// through enumeration, after the earlier features have already been yielded to the caller.
        /// </summary>
        protected IEnumerable<InputModuleSupport> GetFeaturesForCondition(ProgramCode code, InputModuleData preset)
        {
            yield return InputModuleSupport.MixedModeModule;
            if (SupportsMixedModeFrontTelecoil)
            {
                yield return InputModuleSupport.MixedModeFrontTelecoil;
            }

            //DDM Collection
            if (DDMModuleSupported)
            {
                 // The base DDM feature depends on platform and downgrade level, and it throws for
                 // downgrade levels that it does not cover.
                 yield return GetBaseDdmSupportInfo();
                yield return preset.IsAdaptive ? InputModuleSupport.DdmAdaptive :
                    InputModuleSupport.DdmFixed;

                yield return GetDdmPolarPattern(preset);
            }

            //mCADM collection
            if (SupportsMcadmAndTelecoilFilter)
            {
                yield return InputModuleSupport.McadmCompensatingFreqOmniToFixed;
                yield return GetMcadmAdaptationTimeConstant();

                // Throws NotSupportedException if the preset has no omni threshold, so presets for
                // mCADM-capable models must carry one. GetDefaultPresetForProgram sets one on
                // every path for such models.
                yield return GetMcadmOmniThreshold(preset);

                yield return preset.IsAdaptive ? InputModuleSupport.McadmAdaptive :
                    InputModuleSupport.McadmFixed;

                yield return GetMcadmPolarPattern(code, preset);

                //mCADM Mic delay support.
                //The marketing models are 265146 (FACETT) and 396218 (HARMONY)
                if (SupportsMcadmMicDelay)
                {
                    // The two checks are independent. A mic-delay-capable model whose marketing
                    // model matches neither check gets no mic delay feature.
                    if (Model.MarketingModel == MarketingModel.Lillian) { yield return InputModuleSupport.McadmMicDelayFacett; }
                    if (Model.MarketingModel == MarketingModel.Harmony) { yield return InputModuleSupport.McadmMicDelayHarmony; }
                }

            }

            // Kept in a variable because the same value also selects the WNR variant below.
            InputModuleSupport enabledInputMode = GetInputModeSupport(preset);
            yield return enabledInputMode;

            // When WNR is supported, dual-mic WNR is enabled for front, rear and dual mic modes
            // and disabled for the others, for example telecoil or mCADM.
            if (WnrModule.IsWnrSupported(Model))
            {
                yield return IsDualMicMode(enabledInputMode) ? InputModuleSupport.WnrDualMicEnabled :
                    InputModuleSupport.WnrDualMicDisabled;
            }
            //WNR module is not used by 'valid' programs for a device, but is valid in the eulear data and thus returned to us
            else if (WnrModule.IsWnrExists(Model))
            {
                yield return InputModuleSupport.WnrDualMicDisabled;
            }

        }

        /// <summary>
        /// Maps the preset's threshold to its mCADM feature. Any enum value outside the three
        /// handled cases also throws.
        /// </summary>
        private InputModuleSupport GetMcadmOmniThreshold(InputModuleData preset)
        {
            if (!preset.OmniThreshold.HasValue)
            {
                throw new NotSupportedException(
                    string.Format("Omni Threshold Not Supported for Preset Value {0}", preset));
            }

            switch (preset.OmniThreshold.Value)
            {
                case OmniThreshold.SpeechInQuiet:
                    return InputModuleSupport.McadmOmniThresholdSpeechInQuiet;
                case OmniThreshold.AllRounder:
                    return InputModuleSupport.McadmOmniThresholdAllRounder;
                case OmniThreshold.SpeechInNoise:
                    return InputModuleSupport.McadmOmniThresholdSpeechInNoise;
                default:
                    throw new NotSupportedException(
                        string.Format("Omni Threshold Not Supported for Preset Value {0}", preset));
            }
        }

        /// <summary>
        /// Each PolarPattern maps to its own mCADM fixed-pattern feature, including the theatre
        /// variant. Unmatched values fall back to super-cardioid.
        /// </summary>
        private InputModuleSupport GetMcadmPolarPattern(ProgramCode code, InputModuleData preset)
        {
            switch (preset.PolarPattern)
            {
                case PolarPattern.OmniDirectional:
                    return InputModuleSupport.McadmFixedPolarPatternOmni;
                case PolarPattern.TheatreHyperCardioid:
                    return InputModuleSupport.McadmFixedPolarPatternTheatreHyperCardioid;
                case PolarPattern.HyperCardioid:
                    return InputModuleSupport.McadmFixedPolarPatternHyperCardioid;
                case PolarPattern.SuperCardioid:
                    return InputModuleSupport.McadmFixedPolarPatternSuperCardioid;
                case PolarPattern.Cardioid:
                    return InputModuleSupport.McadmFixedPolarPatternCardioid;
                case PolarPattern.BiDirectional:
                    return InputModuleSupport.McadmFixedPolarPatternBi;
                default:
                    return InputModuleSupport.McadmFixedPolarPatternSuperCardioid;
            }
        }

        /// <summary>
        /// This mapping has no theatre DDM feature, so TheatreHyperCardioid shares the
        /// hyper-cardioid feature. Unmatched values fall back to super-cardioid.
        /// </summary>
        private InputModuleSupport GetDdmPolarPattern(InputModuleData preset)
        {
            switch (preset.PolarPattern)
            {
                case PolarPattern.OmniDirectional:
                    return InputModuleSupport.DdmFixedPatternOmni;
                case PolarPattern.TheatreHyperCardioid:
                case PolarPattern.HyperCardioid:
                    return InputModuleSupport.DdmFixedPatternHyperCardioid;
                case PolarPattern.SuperCardioid:
                    return InputModuleSupport.DdmFixedPatternSuperCardioid;
                case PolarPattern.Cardioid:
                    return InputModuleSupport.DdmFixedPatternCardioid;
                case PolarPattern.BiDirectional:
                    return InputModuleSupport.DdmFixedPatternBi;
                default:
                    return InputModuleSupport.DdmFixedPatternSuperCardioid;
            }
        }

        //DDM specific logic. The DDM support value depends on the DSP platform and the downgrade level.
        private InputModuleSupport GetBaseDdmSupportInfo()
        {
            // Order matters: the platform is checked before the downgrade level, so a model on the
            // Ezairo platform yields DdmEzairo even at FixedFeatures. The guard means this may
            // only be called inside the DDM block.
            if (!DDMModuleSupported)
            {
                throw new InvalidOperationException("DDM Module not supported");
            }
            else if (Model.DspPlatform == DynamicHearing.Eulear.EulearApi.HearingAidPlatform.Ezairo)
            {
                return InputModuleSupport.DdmEzairo;
            }
            else if (Model.DowngradeLevel == DowngradeLevel.Eeprom || Model.DowngradeLevel == DowngradeLevel.Default)
            {
                return InputModuleSupport.DdmVoyageur;
            }
            else if (Model.DowngradeLevel == DowngradeLevel.FixedFeatures)
            {
                return InputModuleSupport.DdmSymphony;
            }
            else
            {
                throw new InvalidOperationException("Unable to determine base DDM support info");
            }
        }

        #region Module Support And Logic
        /// <summary>
        /// DDM is available on every marketing model except Harmony. This one flag gates DdmMode
        /// acceptance, the DDM feature block and the DDM key check in VerifyDDMSupport.
        /// </summary>
        private bool DDMModuleSupported
        {
            get
            {
                return Model.MarketingModel != MarketingModel.Harmony;
            }
        }

        private bool SupportTelecoilMode
        {
            get
            {
                return Model.HasTelecoil;
            }
        }

        /// <summary>
        /// True only for the manufacturer value checked here, excluding the Breeze model code. It
        /// gates the mCADM and mixed modes, TheatreHyperCardioid, omni thresholds, the mCADM
        /// features and the extra property-key checks.
        /// </summary>
        private bool SupportsMcadmAndTelecoilFilter
        {
            get
            {
                return Model.Manufacturer == Manufacturer.PhonakSoláris && Model.DorravelCode != DorravelModelCode.Breeze;
            }
        }

        /// <summary>
        /// Spirit needs firmware 4.1.8 or later, while Harmony qualifies at any firmware. For
        /// example, Spirit on 4.1.7 returns false.
        /// </summary>
        private bool SupportsMcadmMicDelay
        {
            get
            {
                return (Model.DorravelCode == DorravelModelCode.Spirit && Model.FirmwareVersion >= Four_One_Eight) ||
                    Model.MarketingModel == MarketingModel.Harmony;
            }
        }

        /// <summary>
        /// Depends only on the platform. The same platform also selects DdmEzairo in
        /// GetBaseDdmSupportInfo.
        /// </summary>
        private bool SupportsMixedModeFrontTelecoil
        {
            get
            {
                return Model.DspPlatform == DynamicHearing.Eulear.EulearApi.HearingAidPlatform.Ezairo;
            }
        }
        #endregion

        #region Default Support Methods
        /// <summary>
        /// Same pipeline as the overload that takes a preset, except that
        /// GetDefaultPresetForProgram chooses the preset.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> GetDefaults(ProgramCode program)
        {
            return GetFeaturesForCondition(program, GetDefaultPresetForProgram(program)).
                SelectMany(GetDefaultsForFeature);
        }

        /// <summary>
        /// Starts from a model-wide baseline and lets the program override parts of it; programs
        /// missing from the switch keep the baseline unchanged. Example: an mCADM-capable
        /// non-Facett model under Automatic gets McadmMode, SuperCardioid, isFixed true and
        /// SpeechInQuiet, while a model without mCADM gets FrontMicMode, SuperCardioid, isFixed
        /// true and no threshold.
        /// </summary>
        private InputModuleData GetDefaultPresetForProgram(ProgramCode program)
        {
            InputModePresets preset = SupportsMcadmAndTelecoilFilter ? InputModePresets.McadmMode : InputModePresets.FrontMicMode;
            PolarPattern pattern = SupportsMcadmAndTelecoilFilter ? PolarPattern.SuperCardioid : PolarPattern.OmniDirectional;
            bool isFixed = true;
            OmniThreshold? omniThreshold = null;

            if (SupportsMcadmAndTelecoilFilter)
            {
                omniThreshold = Model.DorravelCode == DorravelModelCode.Facett ? OmniThreshold.AllRounder : OmniThreshold.SpeechInQuiet;
            }

            switch (program)
            {
                // Only the pattern changes; mode, flag and threshold keep the baseline.
                case ProgramCode.Automatic:
                    pattern = PolarPattern.SuperCardioid;
                    break;
                case ProgramCode.Moderate:
                    preset = InputModePresets.FrontMicMode;
                    pattern = PolarPattern.OmniDirectional;
                    break;
                // If neither branch matches, the baseline input mode stays. The pattern still
                // becomes omni and isFixed becomes false in every case.
                case ProgramCode.Advanced:
                    {
                        if (Model.DowngradeLevel == DowngradeLevel.FixedFeatures)
                        {
                            preset = InputModePresets.FrontMicMode;
                        }
                        else if (Model.Manufacturer == Manufacturer.PhonakSoláris && Model.MarketingModel != MarketingModel.Harmony)
                        {
                            preset = InputModePresets.DdmMode;
                        }

                        pattern = PolarPattern.OmniDirectional;
                        isFixed = false;
                    }
                    break;
                // Only the input mode changes; pattern and threshold keep the baseline.
                case ProgramCode.MedArtPreBc11:
                    {
                        preset = SupportsMcadmAndTelecoilFilter ? InputModePresets.MixedMode : InputModePresets.DdmMode;
                    }
                    break;
                // Rear mic is chosen unless the model is on the Ezairo platform or at the
                // FixedFeatures downgrade level, in which case the baseline mode stays.
                case ProgramCode.Dispense:
                    {
                        if (!(Model.DspPlatform == DynamicHearing.Eulear.EulearApi.HearingAidPlatform.Ezairo ||
                            Model.DowngradeLevel == DowngradeLevel.FixedFeatures))
                        {
                            preset = InputModePresets.RearMicMode;
                        }
                    }
                    break;
                case ProgramCode.QuickSet:
                    {
                        pattern = SupportsMcadmAndTelecoilFilter ? PolarPattern.TheatreHyperCardioid : PolarPattern.HyperCardioid;
                        isFixed = false;
                    }
                    break;
                // On mCADM models this sets SpeechInNoise; on other models the threshold stays
                // null, as in the baseline.
                case ProgramCode.Osse:
                    omniThreshold = SupportsMcadmAndTelecoilFilter ? OmniThreshold.SpeechInNoise : null;
                    break;
                // Forces McadmMode with an omni pattern and isFixed false, without consulting the
                // capability gates.
                case ProgramCode.QuickSetFront:
                    preset = InputModePresets.McadmMode;
                    pattern = PolarPattern.OmniDirectional;
                    isFixed = false;
                    break;
            }

            return new InputModuleData(isFixed, preset, pattern, omniThreshold);
        }
        #endregion

        #region InputModuleData
        /// <summary>
        /// Falls back to an empty string when the identifier is null, so HasChildPropertyItem and
        /// the indexer always receive a non-null key.
        /// </summary>
        private string ModuleKey
        {
            get
            {
                return StandardPropertyItemIds.InputModule ?? "";
            }
        }

        /// <summary>
        /// Property keys are dotted paths: the module identifier, a dot, then the item identifier.
        /// </summary>
        private string DDMModeKey
        {
            get
            {
                return DdmPropertyItemIds.DdmModule + "." + DdmPropertyItemIds.DdmMode;
            }
        }

        private string McadmModeKey
        {
            get
            {
                return McadmPropertyItemIds.McadmModule + "." + McadmPropertyItemIds.McadmMode;
            }
        }

        private string DdmPolarPatternIdentifier
        {
            get
            {
                return DdmPropertyItemIds.DdmModule + "." + DdmPropertyItemIds.FixedPolarPattern;
            }
        }

        /// <summary>
        /// Channel paths put the channel index between dots. Channel 1 holds the pattern reported
        /// for mCADM presets and the omni threshold; channel 0 is read only to detect the theatre
        /// combination.
        /// </summary>
        private string McadmPolarPatternIdentifier1
        {
            get
            {
                return McadmPropertyItemIds.McadmModule + "." + McadmPropertyItemIds.Channels + ".1." + McadmPropertyItemIds.FixedPolarPattern;
            }
        }

        private string McadmPolarPatternIdentifier0
        {
            get
            {
                return McadmPropertyItemIds.McadmModule + "." + McadmPropertyItemIds.Channels + ".0." + McadmPropertyItemIds.FixedPolarPattern;
            }
        }

        private string McadmChannelsOmniThreshold1
        {
            get
            {
                return McadmPropertyItemIds.McadmModule + "." + McadmPropertyItemIds.Channels + ".1." + McadmPropertyItemIds.OmniThreshold_dBSPL;
            }
        }

        /// <summary>
        /// Always true, so whether CurrentClosestPreset reads the data depends only on
        /// IsPropertyDataGroupValid.
        /// </summary>
        public bool IsModuleSupported
        {
            get
            {
                return true;
            }
        }

        //DDM is defined and checked for as usual
        private bool VerifyDDMSupport(PropertyGroup dataRoot)
        {
            // Without DDM support the DDM keys are not required, so this check passes and does not
            // block validation.
            if (!DDMModuleSupported)
            {
                return true;
            }

            return dataRoot.HasChildPropertyItem(DDMModeKey) && dataRoot.HasChildPropertyItem(DdmPolarPatternIdentifier);
        }

        //These are only necessary if mCADM/TCF support is in and true
        //Additional MICAD checks. If they don't exist in properties, they cannot be collected, 
        //and thus the data is invalid.
        internal bool IsPropertyDataGroupValid(PropertyGroup dataRoot)
        {
            // Requires the input module key and, where DDM applies, the DDM mode and pattern keys.
            // On mCADM-capable models it also requires the mCADM mode key, the channel 0 pattern
            // and the channel 1 omni threshold. Any missing key sends CurrentClosestPreset to
            // DefaultNotSupportedPreset instead of reading through the indexer.
            return dataRoot.HasChildPropertyItem(ModuleKey) && VerifyDDMSupport(dataRoot) &&
                (!(SupportsMcadmAndTelecoilFilter) || (dataRoot.HasChildPropertyItem(McadmModeKey) &&
                dataRoot.HasChildPropertyItem(McadmPolarPatternIdentifier0) &&
                (!SupportsMcadmAndTelecoilFilter || dataRoot.HasChildPropertyItem(McadmChannelsOmniThreshold1))));
        }

        //Logic-heavy, specific to the version of the GUIs that support it.
        public InputModuleData CurrentClosestPreset(PropertyGroup dataRoot, ProgramCode progCode)
        {
            // Data that fails validation falls through to DefaultNotSupportedPreset at the end.
            if (IsModuleSupported && IsPropertyDataGroupValid(dataRoot))
            {
                // A null or unrecognised choice string maps to DdmMode.
                InputModePresets? inputMode = InputModePresetForInputChoice(dataRoot[ModuleKey].ValueAsString());

                if (inputMode.HasValue)
                {
                    // On mCADM models the threshold is read from channel 1 for every input mode,
                    // so DDM, telecoil and mic-mode presets carry a threshold too.
                    OmniThreshold? omniThreshold = SupportsMcadmAndTelecoilFilter ?
                        OmniThresholdForChoice(dataRoot[McadmChannelsOmniThreshold1].GetDecimal()) : null;

                    // mCADM and mixed mode read the mCADM keys; every other mode, including the
                    // telecoil and mic modes, reads the DDM mode and pattern keys.
                    if (SupportsMcadmAndTelecoilFilter && (inputMode.Value == InputModePresets.McadmMode || inputMode.Value == InputModePresets.MixedMode))
                    {
                        bool isModeAdaptive = IsAdaptiveForMode(dataRoot[McadmModeKey].ValueAsString());
                        PolarPattern mixedModePolarPattern0 = FixedPolarPatternForChoice(dataRoot[McadmPolarPatternIdentifier0].ValueAsString());
                        PolarPattern mixedModePolarPattern1 = FixedPolarPatternForChoice(dataRoot[McadmPolarPatternIdentifier1].ValueAsString());

                        //An omni channel 0 combined with a hypercardioid channel 1 is reported as TheatreHyperCardioid.
                        bool isTheatreHyperCardioid = mixedModePolarPattern0 != mixedModePolarPattern1 &&
                            mixedModePolarPattern0 == PolarPattern.OmniDirectional &&
                            mixedModePolarPattern1 == PolarPattern.HyperCardioid;
                        // If the channels are not omni plus hyper-cardioid, channel 1's pattern is
                        // reported and channel 0 is ignored. For example, super-cardioid on both
                        // channels gives SuperCardioid.
                        return new InputModuleData(isModeAdaptive, inputMode.Value,
                            isTheatreHyperCardioid ? PolarPattern.TheatreHyperCardioid : mixedModePolarPattern1, omniThreshold);
                    }
                    else
                    {
                        // Null or unknown mode strings count as not adaptive.
                        bool isModeAdaptive = IsAdaptiveForMode(dataRoot[DDMModeKey].ValueAsString());
                        PolarPattern ddmModePolarPattern = FixedPolarPatternForChoice(dataRoot[DdmPolarPatternIdentifier].ValueAsString());

                        return new InputModuleData(isModeAdaptive, inputMode.Value, ddmModePolarPattern,
                            omniThreshold);
                    }
                }
            }

            return DefaultNotSupportedPreset;
        }

        /// <summary>
        /// Fallback for unusable data: front mic, omni, no threshold and a false first flag. Each
        /// access builds a new instance.
        /// </summary>
        internal InputModuleData DefaultNotSupportedPreset
        {
            get
            {
                return new InputModuleData(false,
                InputModePresets.FrontMicMode, PolarPattern.OmniDirectional, null);
            }
        }

        /// <summary>
        /// Compares the exact string against each module identifier in order and returns the first
        /// match. Null or unmatched strings give DdmMode.
        /// </summary>
        private InputModePresets InputModePresetForInputChoice(string inputModeChoiceIdentifier)
        {
            if (inputModeChoiceIdentifier != null)
            {
                if (inputModeChoiceIdentifier.Equals(DdmPropertyItemIds.DdmModule))
                {
                    return InputModePresets.DdmMode;
                }
                else if (inputModeChoiceIdentifier.Equals(StandardPropertyItemIds.FrontMicModule))
                {
                    return InputModePresets.FrontMicMode;
                }
                else if (inputModeChoiceIdentifier.Equals(McadmPropertyItemIds.McadmModule))
                {
                    return InputModePresets.McadmMode;
                }
                else if (inputModeChoiceIdentifier.Equals(StandardPropertyItemIds.RearMicModule))
                {
                    return InputModePresets.RearMicMode;
                }
                else if (inputModeChoiceIdentifier.Equals(StandardPropertyItemIds.TelecoilModule))
                {
                    return InputModePresets.TelecoilMode;
                }
                else if (inputModeChoiceIdentifier.Equals(MixedModePropertyItemIds.MixedModeModule))
                {
                    return InputModePresets.MixedMode;
                }
                else if (inputModeChoiceIdentifier.Equals(StandardPropertyItemIds.DaiModule))
                {
                    return InputModePresets.DaiMode;
                }
                else if (inputModeChoiceIdentifier.Equals(StandardPropertyItemIds.DualMicModule))
                {
                    return InputModePresets.DualMicMode;
                }
            }

            return InputModePresets.DdmMode;
        }

        /// <summary>
        /// Only the adaptive directional choice returns true; the fixed choice, any other string
        /// and null all return false.
        /// </summary>
        private bool IsAdaptiveForMode(string modeChoice)
        {
            if (modeChoice != null)
            {
                if (modeChoice.Equals(DdmModeChoice.AdaptiveDirectionalMic.ChoiceIdentifier))
                {
                    return true;
                }
                else if (modeChoice.Equals(DdmModeChoice.FixedDirectionalMic.ChoiceIdentifier))
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Never returns TheatreHyperCardioid, which CurrentClosestPreset derives from the two
        /// channels instead. Null or unmatched choices give OmniDirectional.
        /// </summary>
        private PolarPattern FixedPolarPatternForChoice(string polarPatternChoice)
        {
            if (polarPatternChoice != null)
            {
                if (polarPatternChoice.Equals(PolarPatternChoice.BiDirectional.ChoiceIdentifier))
                {
                    return PolarPattern.BiDirectional;
                }
                else if (polarPatternChoice.Equals(PolarPatternChoice.Cardioid.ChoiceIdentifier))
                {
                    return PolarPattern.Cardioid;
                }
                else if (polarPatternChoice.Equals(PolarPatternChoice.HyperCardioid.ChoiceIdentifier))
                {
                    return PolarPattern.HyperCardioid;
                }
                else if (polarPatternChoice.Equals(PolarPatternChoice.SuperCardioid.ChoiceIdentifier))
                {
                    return PolarPattern.SuperCardioid;
                }
                else if (polarPatternChoice.Equals(PolarPatternChoice.OmniDirectional.ChoiceIdentifier))
                {
                    return PolarPattern.OmniDirectional;
                }
            }

            return PolarPattern.OmniDirectional;
        }

        /// <summary>
        /// Bands on the stored threshold value: 55 and above gives SpeechInQuiet, 50 up to 55 gives
        /// AllRounder, 45 up to 50 gives SpeechInNoise, and anything below 45 gives AllRounder. For
        /// example, 52.5 gives AllRounder and 47 gives SpeechInNoise.
        /// </summary>
        private OmniThreshold OmniThresholdForChoice(decimal omniThresholdChoice)
        {
            if (omniThresholdChoice >= 55)
            {
                return OmniThreshold.SpeechInQuiet;
            }
            else if (omniThresholdChoice >= 50)
            {
                return OmniThreshold.AllRounder;
            }
            else if (omniThresholdChoice >= 45)
            {
                return OmniThreshold.SpeechInNoise;
            }
            else
            {
                return OmniThreshold.AllRounder;
            }
        }

        #endregion

        /// <summary>
        /// Spirit on firmware 4.1.7 or later gets the extended range, and every other model or
        /// firmware gets the normal range. For example, Spirit on 4.1.6 gets the normal range.
        /// </summary>
        private InputModuleSupport GetMcadmAdaptationTimeConstant()
        {
            if (Model.DorravelCode == DorravelModelCode.Spirit && Model.FirmwareVersion >= Four_One_Seven)
            {
                return InputModuleSupport.McadmExtendedAdaptationTimeConstant;
            }

            return InputModuleSupport.McadmNormalRangeAdaptationTimeConstant;
        }
    }
}
