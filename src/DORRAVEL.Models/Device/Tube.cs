/*
 * Wraps a tube identifier as a value that is set once, at construction.
 */
namespace DORRAVEL.Models.Device
{
	public sealed class Tube
	{
		public Tube(int tubeId)
		{
			TubeId = tubeId;
		}

		public int TubeId { get; }
	}
}
