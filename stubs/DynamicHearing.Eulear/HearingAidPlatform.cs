// Stand-in for the vendor's device API (DynamicHearing.Eulear): the hearing-aid DSP platforms, under the names the library reads.
namespace DynamicHearing.Eulear.EulearApi
{
	public enum HearingAidPlatform
	{
		E2,
		E4_Success,
		E4_Wolverine,
		Ezairo = E2,
		Spirit = E2,
		EmblemOrEmbody = E2,
		Jaguar = E4_Success,
		Edenburg = E4_Success,
		Cheetah = E4_Wolverine,
	}
}
