/*
 * Preset levels ordered from Off up to Extreme, valued zero to five.
 */
namespace DORRAVEL.InfoPredict.Platform
{
	public enum EnrPresets
	{
		Off,
		Low,
		Medium,
		High,
		VeryHigh,
		Extreme,
	}
}
