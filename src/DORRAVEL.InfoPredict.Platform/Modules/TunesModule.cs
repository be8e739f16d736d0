/*
 * Builds the global tunes defaults from the model's platform and firmware version, expanding each
 * listed feature through GetDefaultsForFeature; Jaguar models get none.
 */
using DORRAVEL.InfoPredict.Defaults;
using DORRAVEL.Models.Device;
using System;
using System.Collections.Generic;
using System.Linq;

using DynamicHearing.Eulear.EulearApi;

namespace DORRAVEL.InfoPredict.Platform.Modules
{
    internal class TunesModule : Module<TuneModuleSupport>, IGlobalModule
    {
        internal TunesModule(Model model)
            : base(model)
        {
        }

        private IEnumerable<TuneModuleSupport> EnumerateSupportedFeatures()
        {
            if (this.Model.DspPlatform == HearingAidPlatform.Jaguar)
                yield break;

            yield return TuneModuleSupport.TunesModule;

            // Only Cheetah at or below TunesThresholdVersion gets the narrow volume range, and
            // other platforms always get the wide one. Example: Cheetah at 2.1.21 is narrow and at
            // 2.1.23 is wide.
            if (this.Model.DspPlatform == HearingAidPlatform.Cheetah
                && this.Model.FirmwareVersion <= TunesThresholdVersion)
            {
                yield return TuneModuleSupport.TunesVolumeLessRange;
            }
            else
            {
                yield return TuneModuleSupport.TunesVolumeWideRange;
            }

            // Exactly one of these two ends the list, so any non-Jaguar model yields three
            // features.
            if (this.Model.DspPlatform == HearingAidPlatform.Ezairo)
                yield return TuneModuleSupport.TunesEzairo;
            else
                yield return TuneModuleSupport.TunesTelecoil;
        }

        public IEnumerable<KeyValuePair<string, string>> Defaults
        {
            get { return this.EnumerateSupportedFeatures().SelectMany(GetDefaultsForFeature); }
        }

        private static readonly Version TunesThresholdVersion = new Version(2, 1, 22);
    }
}
