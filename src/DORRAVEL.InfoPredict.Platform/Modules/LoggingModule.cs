/*
 * Builds the global logging defaults for a model by listing its logging features and expanding
 * each one through GetDefaultsForFeature.
 */
using DORRAVEL.InfoPredict.Defaults;
using System.Collections.Generic;
using System.Linq;

using DynamicHearing.Eulear.EulearApi;
using DORRAVEL.Models.Device;

namespace DORRAVEL.InfoPredict.Platform.Modules
{
    internal class LoggingModule : Module<LoggingModuleSupport>, IGlobalModule
    {
        internal LoggingModule(Model model) 
            : base(model)
        {
        }

        /// <summary>
        /// Every model gets LoggingModule, and Ezairo adds LoggingModuleEzairo. ZENVAREL logging is
        /// added only on Ezairo, and only for the manufacturer tested in
        /// SupportOmniDirectionalLogging or for HT91590.
        /// </summary>
        private IEnumerable<LoggingModuleSupport> EnumerateSupportedFeatures()
        {
            yield return LoggingModuleSupport.LoggingModule;

            if (this.Model.DspPlatform == HearingAidPlatform.Ezairo)
            {
                yield return LoggingModuleSupport.LoggingModuleEzairo;

                if (this.Model.Manufacturer == Manufacturer.Unitron || this.Model.MarketingModel == MarketingModel.HT91590)
                {
                    yield return LoggingModuleSupport.LoggingModuleZENVAREL;

                    // Example: an Ezairo HT91590 yields three features with no omni entry, because
                    // SupportOmniDirectionalLogging excludes that model.
                    if (this.SupportOmniDirectionalLogging)
                        yield return LoggingModuleSupport.LoggingModuleOmniDirectionalZENVAREL;
                }
            }
        }

        private bool SupportOmniDirectionalLogging
            => Model.Manufacturer == Manufacturer.Unitron && Model.MarketingModel != MarketingModel.HT91590;

        public IEnumerable<KeyValuePair<string, string>> Defaults
        {
            get
            {
                return EnumerateSupportedFeatures().SelectMany(GetDefaultsForFeature);
            }
        }
    }
}
