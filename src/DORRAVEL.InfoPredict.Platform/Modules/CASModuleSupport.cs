/*
 * Feature values for CAS defaults; through Module's lookup, each value names a resource ending
 * ".CASModuleSupport.{value}.txt".
 */
namespace DORRAVEL.InfoPredict.Platform.Modules
{
	internal enum CASModuleSupport
	{
		MinGainEnabled,
		MinGainDisabled,
		FixedGainEnabled,
		FixedGainDisabled,
		Amplifier3Module,
		Adro32Bin,
		Adro64Bin,
		AdroEzairo,
		AdroEzairo64Bin64Channel,
		AdroEzairo64Bin32Channel,
		AdroEzairo128Bin96Channel,
		Sonite64Bin64Channel,
		Sonite64Bin32Channel,
		AdroEzairo64BinWapNoiseLevel,
		AdroEzairo128BinWapNoiseLevel,
	}
}
