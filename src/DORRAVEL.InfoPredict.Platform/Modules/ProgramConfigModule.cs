/*
 * Lists the program-configuration features for a program and leaves their expansion into defaults
 * to the base Module class. The program code is ignored: every model gets ProgramConfigModule, and
 * Ezairo models also get FlatBatteryProgramConfig.
 */
using DORRAVEL.InfoPredict.Defaults;
using DORRAVEL.Models.Fitting;
using System.Collections.Generic;

using DynamicHearing.Eulear.EulearApi;

namespace DORRAVEL.InfoPredict.Platform.Modules
{
    internal class ProgramConfigModule : Module<ProgramConfigModuleSupport, ProgramCode>, IProgramModule
    {
        internal ProgramConfigModule(Model model)
            : base(model)
        {
        }

        internal override IEnumerable<ProgramConfigModuleSupport> GetFeaturesForCondition(ProgramCode argument)
        {
            yield return ProgramConfigModuleSupport.ProgramConfigModule;

            if (this.Model.DspPlatform == HearingAidPlatform.Ezairo)
                yield return ProgramConfigModuleSupport.FlatBatteryProgramConfig;
        }
    }
}
