/*
 * ISS support entries numbered 0 to 4: on, off and three presets.
 */
namespace DORRAVEL.InfoPredict.Platform.Modules
{
	internal enum IssModuleSupport
	{
		IssModuleEnabled,
		IssModuleDisabled,
		IssPresetLow,
		IssPresetMedium,
		IssPresetHigh,
	}
}
