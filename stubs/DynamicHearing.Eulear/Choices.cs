// Stand-in for the vendor's device API (DynamicHearing.Eulear): the choices a choice property item can hold.
namespace DynamicHearing.Eulear.EulearApi.PropertyItems.Choices
{
	public sealed class Choice
	{
		public Choice(string choiceIdentifier)
		{
			ChoiceIdentifier = choiceIdentifier;
		}

		public string ChoiceIdentifier { get; }
	}

	public static class DdmModeChoice
	{
		public static readonly Choice AdaptiveDirectionalMic = new Choice(nameof(AdaptiveDirectionalMic));
		public static readonly Choice FixedDirectionalMic = new Choice(nameof(FixedDirectionalMic));
	}

	public static class PolarPatternChoice
	{
		public static readonly Choice OmniDirectional = new Choice(nameof(OmniDirectional));
		public static readonly Choice HyperCardioid = new Choice(nameof(HyperCardioid));
		public static readonly Choice SuperCardioid = new Choice(nameof(SuperCardioid));
		public static readonly Choice Cardioid = new Choice(nameof(Cardioid));
		public static readonly Choice BiDirectional = new Choice(nameof(BiDirectional));
	}

	public static class DfbcModeChoice
	{
		public static readonly Choice FastStrongDfbc = new Choice(nameof(FastStrongDfbc));
		public static readonly Choice FastWeakDfbc = new Choice(nameof(FastWeakDfbc));
		public static readonly Choice SlowStrongDfbc = new Choice(nameof(SlowStrongDfbc));
		public static readonly Choice SlowWeakDfbc = new Choice(nameof(SlowWeakDfbc));
		public static readonly Choice FastFbc = new Choice(nameof(FastFbc));
		public static readonly Choice SlowFbc = new Choice(nameof(SlowFbc));
	}
}
