namespace DORRAVEL.Models.Audiology
{
	/// <summary>
	/// A speech perception test, as the bytes of the MDA's SPT slot.
	/// </summary>
	public sealed class SpeechPerceptionTest
	{
		private readonly byte[] bytes;

		private SpeechPerceptionTest(byte[] bytes)
		{
			this.bytes = bytes;
		}

		public static SpeechPerceptionTest FromBytes(byte[] bytes) => new SpeechPerceptionTest((byte[])bytes.Clone());

		public byte[] ToBytes() => (byte[])bytes.Clone();
	}
}
