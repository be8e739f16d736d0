/*
 * Lists the preset choices, from Off through fast and slow variants.
 */
namespace DORRAVEL.InfoPredict.Platform
{
	public enum DfbcPresets
	{
		Off, 
		FastStrong, 
		FastWeak, 
		SlowStrong, 
		SlowWeak, 
		Slow, 
		Fast, 
	}
}
