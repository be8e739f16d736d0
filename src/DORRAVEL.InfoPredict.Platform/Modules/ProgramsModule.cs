/*
 * Builds the global programs defaults by listing ProgramsModule plus one startup-delay feature and
 * expanding each one through GetDefaultsForFeature.
 */
using DORRAVEL.InfoPredict.Defaults;
using DORRAVEL.Models.Device;
using System.Collections.Generic;
using System.Linq;

namespace DORRAVEL.InfoPredict.Platform.Modules
{
    internal class ProgramsModule : Module<ProgramsModuleSupport>, IGlobalModule
    {
        internal ProgramsModule(Model model)
            : base(model)
        {
        }

        public IEnumerable<KeyValuePair<string, string>> Defaults
        {
            get { return this.EnumerateSupportedFeatures().SelectMany(GetDefaultsForFeature); }
        }

        private IEnumerable<ProgramsModuleSupport> EnumerateSupportedFeatures()
        {
            yield return ProgramsModuleSupport.ProgramsModule;

            // HT91590 is the only model that gets StartupDelay2; every other model gets
            // StartupDelay0.
            if (this.Model.MarketingModel == MarketingModel.HT91590)
                yield return ProgramsModuleSupport.StartupDelay2;
            else
                yield return ProgramsModuleSupport.StartupDelay0;
        }
    }
}
