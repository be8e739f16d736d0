/*
 * Chooses which CAS feature resources apply to a hearing-aid model; the program code is accepted
 * but not consulted. Models on the EmblemOrEmbody platform get gain flags unless they qualify as
 * Amplifier3. They then get a module and channel-layout pair chosen from the channel count, then
 * an optional noise-level feature chosen by bin count. Models on other platforms get one ADRO
 * feature chosen by FFT bin count.
 */
using DORRAVEL.InfoPredict.Defaults;
using DORRAVEL.Models.Device;
using DORRAVEL.Models.Fitting;
using DynamicHearing.Eulear.EulearApi;
using System;
using System.Collections.Generic;

namespace DORRAVEL.InfoPredict.Platform.Modules
{
    internal class CASModule : Module<CASModuleSupport, ProgramCode>, IProgramModule
    {
        private static readonly System.Version Three_One_Twelve = new System.Version(3, 1, 12);
        internal CASModule(Model model) : base(model) { }

        internal override IEnumerable<CASModuleSupport> GetFeaturesForCondition(ProgramCode argument)
        {
            if (this.Model.DspPlatform == HearingAidPlatform.EmblemOrEmbody)
            {
                // Amplifier3 needs firmware 3.1.12 or newer, the listed manufacturer, and a
                // marketing model other than ITCIIOOSV_396218.
                var isAmplifier3 = Model.FirmwareVersion >= Three_One_Twelve
                            && Model.Manufacturer == Manufacturer.DORRAVEL
                            && Model.MarketingModel != MarketingModel.ITCIIOOSV_396218;
                if (!isAmplifier3)
                {
                    yield return CASModuleSupport.FixedGainDisabled;
                    yield return CASModuleSupport.MinGainEnabled;
                }

                // Two marketing models have fixed channel counts and the others use their FFT bin
                // count, so a 128-bin model gives 128 and then throws below.
                var expectedChannelCount = (Model.MarketingModel, Model.FftBinCount) switch
                {
                    (MarketingModel.BTEV_330682, _) => 32,
                    (MarketingModel.ITCIIOOSV_396218, _) => 96,
                    (_, int count) => count,
                };
                
                // Amplifier3 supports only 32 or 64 channels. Any unlisted pair throws
                // NotSupportedException while the sequence is enumerated, after the gain flags
                // have already been yielded.
                var (moduleSupport, channelSupport) = 
                (isAmplifier3, expectedChannelCount) switch
                {
                    (false, 32) => (CASModuleSupport.AdroEzairo, CASModuleSupport.AdroEzairo64Bin32Channel),
                    (false, 64) => (CASModuleSupport.AdroEzairo, CASModuleSupport.AdroEzairo64Bin64Channel),
                    (false, 96) => (CASModuleSupport.AdroEzairo, CASModuleSupport.AdroEzairo128Bin96Channel),
                    (true, 32) => (CASModuleSupport.Amplifier3Module, CASModuleSupport.Sonite64Bin32Channel),
                    (true, 64) => (CASModuleSupport.Amplifier3Module, CASModuleSupport.Sonite64Bin64Channel),
                    _ => throw new NotSupportedException("No suitable CAS properties or channel layout found"),
                };
                yield return moduleSupport;
                yield return channelSupport;

                // Noise-level features exist only for non-Amplifier3 models with 64 or 128 bins.
                var wapNoiseLevel = (isAmplifier3, Model.FftBinCount) switch
                {
                    (false, 64) => CASModuleSupport.AdroEzairo64BinWapNoiseLevel,
                    (false, 128) => CASModuleSupport.AdroEzairo128BinWapNoiseLevel,
                    _ => default(CASModuleSupport?)
                };
                if (wapNoiseLevel is not null)
                {
                    yield return wapNoiseLevel.Value;
                }
            }
            else if (Model.FftBinCount == 64)
            {
                yield return CASModuleSupport.Adro64Bin;
            }
            else if (Model.FftBinCount == 32)
            {
                yield return CASModuleSupport.Adro32Bin;
            }
        }

        
    }
}
