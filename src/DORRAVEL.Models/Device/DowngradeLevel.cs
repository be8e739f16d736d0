/*
 * Four distinct levels, 0 to 3; every member after EReserved8 only aliases one of them.
 */
namespace DORRAVEL.Models.Device
{
	public enum DowngradeLevel
	{
		None,
		Firmware,
		Platform,
		EReserved8,
		Default = None,
		Eeprom = Firmware,
		Voyageur = Firmware,
		FixedFeatures = Platform,
		Symphony = Platform,
	}
}
