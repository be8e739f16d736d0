/*
 * Chooses the MCNS or MCE feature set for each hearing program from the model's platform,
 * manufacturer, downgrade level and FFT bin count. GetFeaturesForCondition emits the module
 * feature, adds a start-bin feature on the MCNS side, and then appends one enable, one
 * expansion-ratio and one threshold feature built by the three helpers. Cheetah and Jaguar use the
 * Mce-named values, and other platforms use the Mcns-named ones.
 */
using DORRAVEL.InfoPredict.Defaults;
using DORRAVEL.Models.Device;
using DORRAVEL.Models.Fitting;
using System.Collections.Generic;

using DynamicHearing.Eulear.EulearApi;

namespace DORRAVEL.InfoPredict.Platform.Modules
{
    internal class MCNSModule : Module<McnsModuleSupport, ProgramCode>, IProgramModule
    {
        internal MCNSModule(Model model)
            : base(model)
        {
        }

        /// <summary>
        /// Cheetah and Jaguar select the Mce-named enum values everywhere in this class;
        /// IsMceMusicSpecialCase narrows that to Cheetah for the Music program.
        /// </summary>
        private bool IsMcnsCalledMce => Model.DspPlatform == HearingAidPlatform.Cheetah
            || Model.DspPlatform == HearingAidPlatform.Jaguar;

        private bool IsMceMusicSpecialCase => Model.DspPlatform == HearingAidPlatform.Cheetah;

        private McnsModuleSupport GetModuleEnabledSupportInfo(ProgramCode code)
        {
            // The module is disabled only for Small_Room on models that have the manufacturer
            // checked here or the EReserved8 downgrade level; every other program, and Small_Room
            // on other models, is enabled.
            if (code != ProgramCode.Small_Room 
                || (Model.Manufacturer != Manufacturer.Siemens && Model.DowngradeLevel != Models.Device.DowngradeLevel.EReserved8))
                    return IsMcnsCalledMce ? McnsModuleSupport.MceEnabled : McnsModuleSupport.McnsEnabled;

            return IsMcnsCalledMce ? McnsModuleSupport.MceDisabled : McnsModuleSupport.McnsDisabled;
        }

        private McnsModuleSupport GetExpansionRatioSupportInfo(ProgramCode code)
        {
            switch (code)
            {
                // Example: Music on Cheetah gives MceExpansionRatio0_6, on Jaguar
                // MceExpansionRatio0_7, and on other platforms McnsExpansionRatio0_6.
                case ProgramCode.Music:
                    return IsMcnsCalledMce
                        ? (IsMceMusicSpecialCase ? McnsModuleSupport.MceExpansionRatio0_6 : McnsModuleSupport.MceExpansionRatio0_7)
                        : McnsModuleSupport.McnsExpansionRatio0_6;
                case ProgramCode.Small_Room:
                    return IsMcnsCalledMce ? McnsModuleSupport.MceExpansionRatio0_4 : McnsModuleSupport.McnsExpansionRatio0_4;
                case ProgramCode.Video_Theatre:
                case ProgramCode.Quieting_Near:
                    return IsMcnsCalledMce ? McnsModuleSupport.MceExpansionRatio0_7 : McnsModuleSupport.McnsExpansionRatio0_5;
                case ProgramCode.Study:
                    return IsMcnsCalledMce ? McnsModuleSupport.MceExpansionRatio0_7 : McnsModuleSupport.McnsExpansionRatio0_6;
            }

            // Programs not listed above fall back to the 0_7 ratio on either side.
            return IsMcnsCalledMce ? McnsModuleSupport.MceExpansionRatio0_7 : McnsModuleSupport.McnsExpansionRatio0_7;
        }

        private McnsModuleSupport GetThresholdSupportInfo(ProgramCode code)
        {
            // On Mce platforms only Cheetah Music drops to threshold 50, and all other Mce cases
            // use 60 without reaching the switch below.
            if (IsMcnsCalledMce)
                return IsMceMusicSpecialCase && code == ProgramCode.Music
                    ? McnsModuleSupport.MceExpansionThreshold_50
                    : McnsModuleSupport.MceExpansionThreshold_60;

            switch (code)
            {
                case ProgramCode.Music:
                    return McnsModuleSupport.McnsExpansionThresholdMusic;
                case ProgramCode.Video_Theatre:
                    return McnsModuleSupport.McnsExpansionThresholdTheatre;
                case ProgramCode.Quieting_Near:
                    return McnsModuleSupport.McnsExpansionThresholdQuiet;
                // On the MCNS side, Study shares the Music threshold.
                case ProgramCode.Study:
                    return McnsModuleSupport.McnsExpansionThresholdMusic;
            }

            return McnsModuleSupport.McnsExpansionThresholdDefault;
        }

        internal override IEnumerable<McnsModuleSupport> GetFeaturesForCondition(ProgramCode code)
        {
            if (IsMcnsCalledMce)
            {
                yield return McnsModuleSupport.MceModule;
            }
            else
            {
                yield return McnsModuleSupport.McnsModule;

                // Only an exact 128-bin count picks the 128 start bin; any other count, such as 64
                // or 256, gets the 64-bin feature.
                if (this.Model.FftBinCount == 128)
                    yield return McnsModuleSupport.McnsStartBin128Bin;
                else
                    yield return McnsModuleSupport.McnsStartBin64Bin;
            }

            // These three always follow, so MCE yields four features and MCNS yields five.
            yield return this.GetModuleEnabledSupportInfo(code);
            yield return this.GetExpansionRatioSupportInfo(code);
            yield return this.GetThresholdSupportInfo(code);
        }
    }
}
