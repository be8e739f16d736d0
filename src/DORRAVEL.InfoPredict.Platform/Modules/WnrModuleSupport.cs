/*
 * WNR support entries numbered 0 to 8: module on/off, Disabled, a dual-mic threshold and five
 * presets.
 */
namespace DORRAVEL.InfoPredict.Platform.Modules
{
	internal enum WnrModuleSupport
	{
		WnrModuleEnabled,
		WnrModuleDisabled,
		Disabled,
		DualMicThreshold,
		WnrPresetVeryWeak,
		WnrPresetWeak,
		WnrPresetMedium,
		WnrPresetStrong,
		WnrPresetVeryStrong,
	}
}
