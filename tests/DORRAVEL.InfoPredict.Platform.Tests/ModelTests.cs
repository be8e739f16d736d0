/*
 * Tests how a Model is identified, described and queried, using models built by the Models helpers
 * in the same two ways callers build them: from firmware property items plus an optional MDA, or
 * from platform, version, manufacturer, bin count and an optional Zenvarel code. Each test covers
 * one area: identification, description, suggested subtypes, serial checks, tune-up compatibility
 * and validation contexts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORRAVEL.Models.Device;
using DORRAVEL.Models.Fitting;
using DynamicHearing.Eulear.EulearApi;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.Framework;
using Xunit;
using static DORRAVEL.InfoPredict.Platform.Tests.Models;

namespace DORRAVEL.InfoPredict.Platform.Tests
{
	public class ModelTests
	{
		[Fact]
		public void IdentifiesAModelFromFirmwareInfoAndItsMda()
		{
			var facett = Facett();
			Assert.Equal(DorravelModelCode.Facett, facett.DorravelCode);
			Assert.Equal(new Version(4, 1, 8), facett.FirmwareVersion);
			Assert.Equal(Manufacturer.DORRAVEL, facett.Manufacturer);
			Assert.Equal(64, facett.FftBinCount);
			Assert.Null(facett.ZenvarelCode);

			// Every byte of the MDA buffer stays zero except one, and the ZenvarelCode assertion
			// below expects the model to read its code from that position.
			var mdaBytes = new byte[258];
			mdaBytes[69] = (byte)ZenvarelModelCode.BTE_32_LOC;
			var zenvarel = new Model(HearingAidPlatform.E4_Wolverine,
				FirmwareInfo(new Version(2, 1, 30), Manufacturer.ZENVAREL, 32), Mda.FromBytes(mdaBytes));
			Assert.Equal(ZenvarelModelCode.BTE_32_LOC, zenvarel.ZenvarelCode);
			Assert.Null(zenvarel.DorravelCode);
		}

		[Fact]
		public void RefusesSonovaAndFirmwareInfoWithoutAVersion()
		{
			// Sonova is rejected by the direct constructor itself, before any query runs.
			Assert.Throws<NotSupportedException>(() => new Model(HearingAidPlatform.E2, new Version(4, 1, 8), Manufacturer.Sonova, 64));

			// Removing only the version item leaves manufacturer and bin count in place, so the
			// ArgumentException comes from the missing version.
			var withoutVersion = FirmwareInfo(new Version(4, 1, 8), Manufacturer.DORRAVEL, 64)
				.Where(p => p.Identifier != GetFirmwareInfoActionIds.Out.FirmwareVersion);
			Assert.Throws<ArgumentException>(() => new Model(HearingAidPlatform.E2, withoutVersion, null));
		}

		[Fact]
		public void DescribesAModel()
		{
			var facett = Facett();
			// The debug name is built from the model name, firmware version, bin count and
			// platform.
			Assert.Equal("Facett 4.1.8 (64-bin E2)", facett.DebugName);
			Assert.Equal(MarketingModel.Lillian, facett.MarketingModel);
			Assert.Equal(new[] { TubeFamily._8PinLoc, TubeFamily._8PinPicoPatch }, facett.SupportedTubeFamilies);
			Assert.True(facett.HasTelecoil);
			Assert.True(facett.IsHighPowerAid(TubeFamily._8PinPicoPatch));
			Assert.False(facett.IsHighPowerAid(TubeFamily._8PinLoc));
			Assert.Equal(DowngradeLevel.None, facett.DowngradeLevel);
			Assert.Equal(new[] { MarketingModel.Lillian }, facett.AvailableAlternateModels);
			Assert.Null(facett.GetSuggestedModel(TubeFamily._8PinLoc));
			Assert.Contains(ProgramCode.MemoryProgram1, facett.AvailableProgramCodes);
			Assert.DoesNotContain(ProgramCode.UserProgram, facett.AvailableProgramCodes);
			Assert.DoesNotContain(ProgramCode.RHA, facett.AvailableProgramCodes);
			// Equality ignores how the model was built: the firmware-info Facett equals one made
			// directly with the same values, while changing only the build number makes them
			// unequal.
			Assert.Equal(facett, new Model(HearingAidPlatform.E2, new Version(4, 1, 8), Manufacturer.DORRAVEL, 64));
			Assert.NotEqual(facett, new Model(HearingAidPlatform.E2, new Version(4, 1, 7), Manufacturer.DORRAVEL, 64));

			var lof = Zenvarel(ZenvarelModelCode.BTE_32_LOC, fftBins: 32);
			Assert.Equal(MarketingModel.Lof_32, lof.MarketingModel);
			Assert.True(lof.HasTelecoil);
			// Telecoil support follows the code and platform: the Lof has one, and InsioNxPl on E2
			// does not.
			Assert.False(Zenvarel(ZenvarelModelCode.InsioNxPl, HearingAidPlatform.E2).HasTelecoil);
			Assert.Equal(DowngradeLevel.Firmware, lof.DowngradeLevel);
			Assert.Equal(new[] { MarketingModel.Lof_32, MarketingModel.LifeStyle, MarketingModel.Ibpl_1 }, lof.AvailableAlternateModels);
			Assert.Equal(ZenvarelModelCode.Twist, lof.GetSuggestedModel(MarketingModel.TwistPl, TubeFamily.Hf));
			Assert.Equal(new[] { TubeFamily.EarHook }, Zenvarel(ZenvarelModelCode.UNIQUE_2).SupportedTubeFamilies);
		}

		/// <summary>
		/// Each row pairs a platform with a tube family. Two different starting codes,
		/// RITE_32_Acoustic and UNIQUE_1, must give the same suggestion, so the result depends only
		/// on platform and family.
		/// </summary>
		[Theory]
		[InlineData(HearingAidPlatform.E4_Success, TubeFamily.EarHook, ZenvarelModelCode.BTE_32_EM)]
		[InlineData(HearingAidPlatform.E4_Success, TubeFamily.Acoustic, ZenvarelModelCode.BTE_32_Acoustic)]
		[InlineData(HearingAidPlatform.E4_Wolverine, TubeFamily.LegacyTube, ZenvarelModelCode.BTE_32_LOC)]
		[InlineData(HearingAidPlatform.E4_Wolverine, TubeFamily.Acoustic, ZenvarelModelCode.RITE_32_Acoustic)]
		public void SuggestsTheLofSubtypeForThePlatformAndTubeFamily(HearingAidPlatform platform, TubeFamily family, ZenvarelModelCode expected)
		{
			var lof = Zenvarel(ZenvarelModelCode.RITE_32_Acoustic, platform, 32);
			Assert.Equal(expected, lof.GetSuggestedModel(family));
			Assert.Equal(expected, Zenvarel(ZenvarelModelCode.UNIQUE_1, platform, 32).GetSuggestedModel(MarketingModel.Lof_32, family));
			// A DORRAVEL model gets no suggestion for the Lof marketing model, whatever the tube
			// family.
			Assert.Null(Facett().GetSuggestedModel(MarketingModel.Lof_32, family));
		}

		[Fact]
		public void ChecksSerialsByManufacturerAndKnowsTheDefaultOnes()
		{
			var facett = Facett();
			// Dashed and undashed forms of the same serial are accepted, and a plain eight-digit
			// number is rejected.
			Assert.True(facett.IsValidSerial("123-ABC-4567"));
			Assert.True(facett.IsValidSerial("123ABC4567"));
			Assert.False(facett.IsValidSerial("12345678"));
			Assert.True(facett.IsDefaultSerial("000FAA0000"));

			// Zenvarel serials follow other rules: seven digits pass, the DORRAVEL dashed form
			// fails, and null returns false without throwing. The default serial depends on the
			// platform.
			var wolverine = Zenvarel(ZenvarelModelCode.UNIQUE_1);
			Assert.True(wolverine.IsValidSerial("1234567"));
			Assert.False(wolverine.IsValidSerial("123-ABC-4567"));
			Assert.False(wolverine.IsValidSerial(null));
			Assert.True(wolverine.IsDefaultSerial("12222222"));
			Assert.False(wolverine.IsDefaultSerial("000FAA0000"));
			Assert.True(Zenvarel(ZenvarelModelCode.LifeBTEPl, HearingAidPlatform.E4_Success).IsDefaultSerial("11111111"));
		}

		[Fact]
		public void TunesUpAcrossPlatformsOnlyWhereTheyShareOne()
		{
			// Compatibility depends on bin count as well as platform: the same Wolverine target
			// passes at 64 bins and fails at 32.
			var e2 = Zenvarel(ZenvarelModelCode.Twist, HearingAidPlatform.E2);
			Assert.True(e2.IsTuneupCompatible(Zenvarel(ZenvarelModelCode.UNIQUE_1)));
			Assert.False(e2.IsTuneupCompatible(Zenvarel(ZenvarelModelCode.UNIQUE_1, fftBins: 32)));

			// Between two 32-bin models on different platforms, the firmware-downgraded Lof is
			// compatible, while IBPL_1 on the same platform is not.
			var firmwareDowngraded = Zenvarel(ZenvarelModelCode.BTE_32_LOC, fftBins: 32);
			Assert.True(firmwareDowngraded.IsTuneupCompatible(Zenvarel(ZenvarelModelCode.LifeBTEPl, HearingAidPlatform.E4_Success, 32)));
			Assert.False(Zenvarel(ZenvarelModelCode.IBPL_1, fftBins: 32).IsTuneupCompatible(Zenvarel(ZenvarelModelCode.LifeBTEPl, HearingAidPlatform.E4_Success, 32)));
			Assert.Throws<ArgumentNullException>(() => e2.IsTuneupCompatible(null));
		}

		[Theory]
		[InlineData(ZenvarelModelCode.UNIQUE_2, TubeFamily.EarHook, FittingValidationContext.ContextKind.Bte64)]
		[InlineData(ZenvarelModelCode.BTE_32_Acoustic, TubeFamily.EarHook, FittingValidationContext.ContextKind.Ls)]
		[InlineData(ZenvarelModelCode.RITE_32_Acoustic, TubeFamily.Acoustic, FittingValidationContext.ContextKind.Lof)]
		[InlineData(ZenvarelModelCode.InsioNxPl, TubeFamily.Power, FittingValidationContext.ContextKind.Maestro)]
		[InlineData(ZenvarelModelCode.UNIQUE_1, TubeFamily.Power, FittingValidationContext.ContextKind.Sie)]
		public void GivesEachKindOfModelItsValidationContext(ZenvarelModelCode code, TubeFamily family, FittingValidationContext.ContextKind kind)
		{
			// Assert.Same below requires the context to hold this exact dictionary instance.
			var thresholds = new Dictionary<int, int> { { 1000, 40 } };
			var context = Zenvarel(code, fftBins: 64).GetValidationContext(thresholds, ProgramCode.Music, family);
			Assert.Equal(kind, context.Kind);
			Assert.Same(thresholds, context.Thresholds);
			Assert.Equal(ProgramCode.Music, context.FittingPurpose);
		}

		[Fact]
		public void GivesAFacettItsOwnValidationContext()
		{
			var context = Facett().GetValidationContext(new Dictionary<int, int>(), ProgramCode.Everyday, TubeFamily._8PinPicoPatch);
			Assert.Equal(FittingValidationContext.ContextKind.Facett, context.Kind);
			Assert.True(context.IsHighPowerAid);

			// A DORRAVEL model with another firmware version is not a Facett, so it gets the Sie
			// kind and keeps its IsDorravel flag.
			var otherDorravel = new Model(HearingAidPlatform.E2, new Version(5, 0, 0), Manufacturer.DORRAVEL, 64);
			var sie = otherDorravel.GetValidationContext(new Dictionary<int, int>(), ProgramCode.Everyday, TubeFamily.Hf);
			Assert.Equal(FittingValidationContext.ContextKind.Sie, sie.Kind);
			Assert.True(sie.IsDorravel);
		}
	}
}
