/*
 * Tunes module support entries numbered 0 to 4 in declaration order.
 */
namespace DORRAVEL.InfoPredict.Platform.Modules
{
	internal enum TuneModuleSupport
	{
		TunesModule,
		TunesVolumeWideRange,
		TunesVolumeLessRange,
		TunesEzairo,
		TunesTelecoil,
	}
}
