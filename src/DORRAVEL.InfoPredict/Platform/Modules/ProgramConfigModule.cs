using DORRAVEL.InfoPredict.Defaults;
using DORRAVEL.InfoPredict.Platform.DefaultsCoverters.RawCoverters;
using DORRAVEL.Models.Fitting;
using System.Collections.Generic;

using DynamicHearing.Eulear.EulearApi;
using DynamicHearing.Eulear.EulearApi.Support.Default;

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
