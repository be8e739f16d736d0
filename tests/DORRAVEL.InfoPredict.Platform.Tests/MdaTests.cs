using Xunit;

namespace DORRAVEL.InfoPredict.Platform.Tests
{
	public class MdaTests
	{
		[Fact]
		public void TellsARealClientNameFromADemoOne()
		{
			var mda = Mda.FromBytes(new byte[258]);
			mda.ClientName = "Jane Doe";
			Assert.True(mda.IsRealClientName);
			mda.ClientName = "D Demo";
			Assert.False(mda.IsRealClientName);
		}

		[Theory]
		[InlineData("", false)]
		[InlineData("qa", false)]
		[InlineData("Demo Person", false)]
		[InlineData("Testy McTest", false)]
		[InlineData("Client 7", false)]
		[InlineData("Testament Clientele", true)]
		public void RefusesDemoAndTestClientNames(string clientName, bool isReal)
		{
			Assert.Equal(isReal, Mda.IsRealName(clientName));
		}
	}
}
