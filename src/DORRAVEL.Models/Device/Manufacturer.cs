/*
 * DORRAVEL is 3002, so Sonova and Phonak follow as 3003 and 3004; every later member is an alias.
 */
namespace DORRAVEL.Models.Device
{
	public enum Manufacturer
	{
		Unknown = 0,
		ZENVAREL,
		DORRAVEL = 3002,
		Sonova,
		Phonak,
		Siemens = DORRAVEL,
		PhonakSoláris = DORRAVEL,
		Bernafon = ZENVAREL,
		Unitron = ZENVAREL,
	}
}
