// Stand-in for the vendor's device API (DynamicHearing.Eulear): the identifiers of the property items the library reads,
// each equal to its own name; a qualified identifier joins them with '.' (such as "WnrModule.Enabled").
namespace DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.Framework
{
	public static class GetFirmwareInfoActionIds
	{
		public static class Out
		{
			public const string FirmwareVersion = nameof(FirmwareVersion);
			public const string ManufacturerId = nameof(ManufacturerId);
			public const string NumberOfFftBins = nameof(NumberOfFftBins);
		}
	}

	public static class StandardPropertyItemIds
	{
		public const string InputModule = nameof(InputModule);
		public const string FrontMicModule = nameof(FrontMicModule);
		public const string RearMicModule = nameof(RearMicModule);
		public const string TelecoilModule = nameof(TelecoilModule);
		public const string DaiModule = nameof(DaiModule);
		public const string DualMicModule = nameof(DualMicModule);
	}
}

namespace DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.DDM
{
	public static class DdmPropertyItemIds
	{
		public const string DdmModule = nameof(DdmModule);
		public const string DdmMode = nameof(DdmMode);
		public const string FixedPolarPattern = nameof(FixedPolarPattern);
	}
}

namespace DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.MCADM
{
	public static class McadmPropertyItemIds
	{
		public const string McadmModule = nameof(McadmModule);
		public const string McadmMode = nameof(McadmMode);
		public const string Channels = nameof(Channels);
		public const string FixedPolarPattern = nameof(FixedPolarPattern);
		public const string OmniThreshold_dBSPL = nameof(OmniThreshold_dBSPL);
	}
}

namespace DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.MixedMode
{
	public static class MixedModePropertyItemIds
	{
		public const string MixedModeModule = nameof(MixedModeModule);
	}
}

namespace DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.TelecoilAGC
{
	public static class TelecoilAgcPropertyItemIds
	{
		public const string TelecoilAgcModule = nameof(TelecoilAgcModule);
		public const string Enabled = nameof(Enabled);
	}
}

namespace DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.WNR
{
	public static class WnrPropertyItemIds
	{
		public const string WnrModule = nameof(WnrModule);
		public const string Enabled = nameof(Enabled);
		public const string SuppressionStrength = nameof(SuppressionStrength);
	}
}

namespace DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.ISS
{
	public static class IssPropertyItemIds
	{
		public const string IssModule = nameof(IssModule);
		public const string Enabled = nameof(Enabled);
		public const string Threshold_dBSPL = nameof(Threshold_dBSPL);
	}
}

namespace DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.ENR
{
	public static class EnrPropertyItemIds
	{
		public const string EnrModule = nameof(EnrModule);
		public const string Enabled = nameof(Enabled);
		public const string Channels = nameof(Channels);
		public const string MaxAttenuation_dB = nameof(MaxAttenuation_dB);
		public const string NumberOfActiveChannels = nameof(NumberOfActiveChannels);
	}
}

namespace DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.AFS
{
	public static class AfsPropertyItemIds
	{
		public const string AfsModule = nameof(AfsModule);
		public const string Enabled = nameof(Enabled);
	}
}

namespace DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.DFBC
{
	public static class DfbcPropertyItemIds
	{
		public const string DfbcModule = nameof(DfbcModule);
		public const string Enabled = nameof(Enabled);
		public const string Mode = nameof(Mode);
	}
}
