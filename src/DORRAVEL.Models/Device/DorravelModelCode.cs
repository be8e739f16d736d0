namespace DORRAVEL.Models.Device
{
	/// <summary>
	/// A DORRAVEL model, identified by the major version of its firmware.
	/// </summary>
	public enum DorravelModelCode
	{
		BoxhornDirect = 3,
		Facett = 4,
		Buchanan,
		Opal,
		Edison,
		Insio_2400,
		Breeze,
		LILLIAN,
		Ezairo,
		Spirit = Facett,
		Hannibal = Facett,
	}
}
