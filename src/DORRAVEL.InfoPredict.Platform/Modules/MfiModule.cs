/*
 * Supplies global MFi defaults only for the HT91590 marketing model, by expanding the single
 * MFiModule feature through GetDefaultsForFeature; every other model gets an empty sequence rather
 * than null.
 */
using DORRAVEL.InfoPredict.Defaults;
using DORRAVEL.Models.Device;
using System.Collections.Generic;
using System.Linq;

namespace DORRAVEL.InfoPredict.Platform.Modules
{
    internal class MfiModule : Module<MfiModuleSupport>, IGlobalModule
    {
        public MfiModule(Model hearingAidModel) : base(hearingAidModel)
        {
        }

        private bool IsMfiWirelessModel => this.Model.MarketingModel == MarketingModel.HT91590;

        public IEnumerable<KeyValuePair<string, string>> Defaults
        {
            get
            {
                return IsMfiWirelessModel
                    ? GetDefaultsForFeature(MfiModuleSupport.MFiModule)
                    : Enumerable.Empty<KeyValuePair<string, string>>();
            }
        }
    }
}
