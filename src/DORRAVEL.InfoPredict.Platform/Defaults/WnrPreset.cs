/*
 * Defines six ordered preset levels, from Off at zero up to VeryStrong at five.
 */
namespace DORRAVEL.InfoPredict.Platform
{
	public enum WnrPresets
	{
		Off,
		VeryWeak,
		Weak,
		Medium,
		Strong,
		VeryStrong,
	}
}
