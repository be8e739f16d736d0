/*
 * Four preset levels, Off through High, valued zero to three.
 */
namespace DORRAVEL.InfoPredict.Platform
{
	public enum IssPresets
	{
		Off,
		Low,
		Medium,
		High,
	}
}
