/*
 * Reports the AGCO module feature for any program, but only when the model's DSP platform is
 * EmblemOrEmbody; on other platforms it reports nothing.
 */
using DORRAVEL.InfoPredict.Defaults;
using DORRAVEL.Models.Fitting;
using DynamicHearing.Eulear.EulearApi;
using System.Collections.Generic;

namespace DORRAVEL.InfoPredict.Platform.Modules
{
    internal class AgcoModule : Module<AgcoModuleSupport, ProgramCode>, IProgramModule
    {
        internal AgcoModule(Model model) : base(model) { }

        /// <summary>
        /// The program code argument is not consulted, so every program on a qualifying model gets
        /// the same result.
        /// </summary>
        internal override IEnumerable<AgcoModuleSupport> GetFeaturesForCondition(ProgramCode argument)
        {
            if (Model.DspPlatform == HearingAidPlatform.EmblemOrEmbody)
            {
                yield return AgcoModuleSupport.AgcoModule;
            }
        }
    }
}
