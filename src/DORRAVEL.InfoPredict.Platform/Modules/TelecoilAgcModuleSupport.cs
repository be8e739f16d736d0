/*
 * Telecoil AGC support entries numbered 0 to 6 in declaration order.
 */
namespace DORRAVEL.InfoPredict.Platform.Modules
{
	internal enum TelecoilAgcModuleSupport
	{
		TelecoilAgcModule,
		Enabled,
		Disabled,
		MaximumGain_06,
		MaximumGain_10,
		FallingLevelTime6K,
		FallingLevelTime10K,
	}
}
