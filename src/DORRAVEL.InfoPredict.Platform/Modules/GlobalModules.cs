/*
 * Collects the global, program-independent default property values for a device model:
 * EnumerateSupportedFeatures decides which global feature sets apply, and Defaults expands each
 * through GetDefaultsForFeature and flattens the key/value pairs.
 */
using System.Collections.Generic;
using System.Linq;
using DORRAVEL.Eulear.PropertyItems;
using DORRAVEL.InfoPredict.Defaults;
using DORRAVEL.Models.Device;
using DynamicHearing.Eulear.EulearApi;

namespace DORRAVEL.InfoPredict.Platform.Modules
{
    internal class GlobalModules : Module<GlobalModuleSupport>, IGlobalModule
    {
        internal GlobalModules( Model model ) : base( model )
        {
        }

        /// <summary>
        /// Enumerate the global data sets that are supported by this device.
        /// </summary>
        private IEnumerable<GlobalModuleSupport> EnumerateSupportedFeatures()
        {
            // Only Spirit models get any features; on every other platform the sequence, and so
            // Defaults, is empty.
            if ( Model.DspPlatform == HearingAidPlatform.Spirit )
            {
                yield return GlobalModuleSupport.VoicePromptsModule;
                yield return GlobalModuleSupport.RockerSwitchModule;
                // After voice prompts and rocker switch, at most one branch applies: the first
                // manufacturer adds stand-by and a telecoil sensitivity feature, one marketing
                // model adds stand-by only, and the other manufacturer adds power-in plus a
                // calibration gain chosen by marketing model, unlisted models getting none. The
                // marketing-model test comes before the second manufacturer test, so that model
                // never reaches the power-in branch.
                if ( Model.Manufacturer == Manufacturer.Phonak )
                {
                    yield return GlobalModuleSupport.StandByModule;
                    yield return GlobalModuleSupport.TelecoilSensitivity20;
                }
                else if ( Model.MarketingModel == MarketingModel.ArmarisBtDedicated )
                    yield return GlobalModuleSupport.StandByModule;
                else if ( Model.Manufacturer == Manufacturer.DORRAVEL )
                {
                    yield return GlobalModuleSupport.PowerInModule;
                    if ( Model.MarketingModel == MarketingModel.ArmarisBtHp )
                        yield return GlobalModuleSupport.TelecoilCalibrationGain20;
                    else if ( Model.MarketingModel == MarketingModel.OpusBtHp )
                        yield return GlobalModuleSupport.TelecoilCalibrationGain26;
                    else if ( Model.MarketingModel == MarketingModel.MotionBtDedicated )
                        yield return GlobalModuleSupport.TelecoilCalibrationGain22;
                }
            }
        }

        /// <summary>
        /// Get the default property item values for all features that are supported by the specific node description.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> Defaults =>
            EnumerateSupportedFeatures().SelectMany( GetDefaultsForFeature );
    }
}
