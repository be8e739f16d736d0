/*
 * Decides which device-configuration features a model supports and expands them into default
 * key/value settings. Every feature depends on the EmblemOrEmbody platform.
 */
using DORRAVEL.InfoPredict.Defaults;
using DORRAVEL.Models.Device;
using System.Collections.Generic;
using System.Linq;

namespace DORRAVEL.InfoPredict.Platform.Modules
{
    internal class DeviceConfigModule : Module<DeviceConfigModuleSupport>, IGlobalModule
    {
        /// <summary>
        /// Minimum firmware versions for the rechargeable-battery feature, compared with Version
        /// ordering, so 3.1.16 qualifies and 3.1.15 does not.
        /// </summary>
        private static readonly System.Version Four_One_Six = new System.Version(4, 1, 6);
        private static readonly System.Version Three_One_Sixteen = new System.Version(3, 1, 16);

        internal DeviceConfigModule(Model model) : base(model) { }

        private IEnumerable<DeviceConfigModuleSupport> EnumerateSupportedFeatures()
        {
            if (this.Model.DspPlatform == DynamicHearing.Eulear.EulearApi.HearingAidPlatform.EmblemOrEmbody)
            {
                yield return DeviceConfigModuleSupport.DeviceConfigModule;

                // The Lillian marketing model needs firmware 4.1.6, but a LILLIAN model code or
                // the ITCIIOOSV_396218 marketing model qualifies at any firmware.
                if (((Model.MarketingModel == MarketingModel.DeviceConfigRechargeableDevice && Model.FirmwareVersion >= Three_One_Sixteen) ||
                    (Model.MarketingModel == MarketingModel.Lillian && Model.FirmwareVersion >= Four_One_Six)) ||
                    Model.DorravelCode == DorravelModelCode.LILLIAN ||
                    Model.MarketingModel == MarketingModel.ITCIIOOSV_396218)
                {
                    yield return DeviceConfigModuleSupport.DeviceConfigRechargeableBattery;
                }

                // Manufacturers other than these two get no battery check interval feature.
                if (Model.Manufacturer == Manufacturer.DORRAVEL)
                {
                    yield return DeviceConfigModuleSupport.BatteryCheckIntervalDORRAVEL;
                }
                else if (Model.Manufacturer == Manufacturer.ZENVAREL)
                {
                    yield return DeviceConfigModuleSupport.BatteryCheckIntervalZENVAREL;
                }
            }
        }

        /// <summary>
        /// Evaluated lazily, so the model is read again each time the sequence is enumerated, and
        /// each feature contributes whatever GetDefaultsForFeature yields for it.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> Defaults
        {
            get
            {
                return EnumerateSupportedFeatures().SelectMany(GetDefaultsForFeature);
            }
        }
    }
}
