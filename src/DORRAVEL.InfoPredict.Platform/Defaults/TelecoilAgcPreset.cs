/*
 * Defines a two-state preset enum; Disabled is zero, so it is the default value.
 */
namespace DORRAVEL.InfoPredict.Platform
{
	public enum TelecoilAGCPresets
	{
		Disabled,
		Enabled
	}
}
