/*
 * Input modes numbered from zero, with FrontMicMode first and the rest in order.
 */
namespace DORRAVEL.InfoPredict.Platform
{
	public enum InputModePresets
	{
		FrontMicMode = 0,
		RearMicMode,
		TelecoilMode,
		DdmMode,
		McadmMode,
		MixedMode,
		DualMicMode,
		DaiMode,
	}
}
