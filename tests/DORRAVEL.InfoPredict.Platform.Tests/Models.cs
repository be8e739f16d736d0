/*
 * Helpers that build test models the way a caller does. Facett goes through packed firmware
 * property items with no MDA. Zenvarel passes values straight to the constructor with a fixed
 * 2.2.0 version, and it defaults to the Wolverine platform and 64 bins.
 */
using System;
using DORRAVEL.Models.Device;
using DynamicHearing.Eulear.EulearApi;
using DynamicHearing.Eulear.EulearApi.PropertyItems;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.Framework;

namespace DORRAVEL.InfoPredict.Platform.Tests
{
	/// <summary>
	/// The models the tests use, made as a caller makes them.
	/// </summary>
	internal static class Models
	{
		/// <summary>
		/// The version is packed one byte per part, so each part must stay below 256. For example,
		/// 4.1.8 becomes 262144 + 256 + 8 = 262408.
		/// </summary>
		internal static PropertyItem[] FirmwareInfo(Version version, Manufacturer manufacturer, int fftBins) => new PropertyItem[]
		{
			new NumericPropertyItem(GetFirmwareInfoActionIds.Out.FirmwareVersion, (version.Major << 16) | (version.Minor << 8) | version.Build),
			new NumericPropertyItem(GetFirmwareInfoActionIds.Out.ManufacturerId, (int)manufacturer),
			new NumericPropertyItem(GetFirmwareInfoActionIds.Out.NumberOfFftBins, fftBins),
		};

		internal static Model Facett() =>
			new Model(HearingAidPlatform.E2, FirmwareInfo(new Version(4, 1, 8), Manufacturer.DORRAVEL, 64), null);

		internal static Model Zenvarel(ZenvarelModelCode code, HearingAidPlatform platform = HearingAidPlatform.E4_Wolverine, int fftBins = 64) =>
			new Model(platform, new Version(2, 2, 0), Manufacturer.ZENVAREL, fftBins, code);
	}
}
