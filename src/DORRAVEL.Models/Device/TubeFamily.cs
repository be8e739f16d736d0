/*
 * Names tube families; the default value zero is UnknownOrDontIntegrate.
 */
namespace DORRAVEL.Models.Device
{
	public enum TubeFamily
	{
		UnknownOrDontIntegrate,
		Acoustic,
		EarHook,
		Hf,
		Power,
		Knowles,
		LegacyTube,
		_8PinLoc,
		_8PinPicoPatch,
	}
}
