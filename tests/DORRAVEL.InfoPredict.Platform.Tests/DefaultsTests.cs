/*
 * Checks the factory defaults that EulearDefaults.GetDefaults builds per model, and how its module
 * objects work. Each module gives a preset's values, tells which presets a model supports, and
 * reads the closest preset back from device data. Four models' defaults are built once in static
 * fields and shared by every test, so tests only read them. Value looks up one key's string in a
 * defaults list. DeviceData turns such a list back into typed property items, so the round trip
 * GetDefaults, then DeviceData, then CurrentClosestPreset shows whether each preset's defaults can
 * be told apart.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DORRAVEL.InfoPredict.Defaults;
using DORRAVEL.Models.Device;
using DORRAVEL.Models.Fitting;
using DynamicHearing.Eulear.EulearApi;
using DynamicHearing.Eulear.EulearApi.PropertyItems;
using DynamicHearing.Eulear.EulearApi.PropertyItems.Choices;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.DDM;
using DynamicHearing.Eulear.EulearApi.PropertyItems.PropertyItemIds.MCADM;
using Xunit;
using static DORRAVEL.InfoPredict.Platform.Tests.Models;

namespace DORRAVEL.InfoPredict.Platform.Tests
{
	/// <summary>
	/// Facett and Zenvarel come from the statically imported Models helper. Zenvarel takes a model
	/// code and, optionally, a platform and an FFT bin count.
	/// </summary>
	public class DefaultsTests
	{
		private static readonly EulearDefaults FacettDefaults = EulearDefaults.GetDefaults(Facett());
		private static readonly EulearDefaults Unique1Defaults = EulearDefaults.GetDefaults(Zenvarel(ZenvarelModelCode.UNIQUE_1));
		/// <summary>
		/// BTE_32_LOC with 32 FFT bins. The tests expect it to report ENR, WNR and ISS as
		/// unsupported while still accepting each one's Off preset.
		/// </summary>
		private static readonly EulearDefaults DowngradedDefaults = EulearDefaults.GetDefaults(Zenvarel(ZenvarelModelCode.BTE_32_LOC, fftBins: 32));
		/// <summary>
		/// LifeBTEPl on E4_Success with 32 bins. The tests expect it to refuse ENR, WNR and ISS
		/// entirely, even Off, and to refuse the FastWeak DFBC preset.
		/// </summary>
		private static readonly EulearDefaults E4SuccessDefaults = EulearDefaults.GetDefaults(Zenvarel(ZenvarelModelCode.LifeBTEPl, HearingAidPlatform.E4_Success, 32));

		/// <summary>
		/// SingleOrDefault throws if a key occurs twice, so every lookup also checks that a
		/// defaults list holds each key at most once. A missing key gives a default KeyValuePair
		/// whose Value is null, which is what the Assert.Null checks rely on.
		/// </summary>
		private static string Value(IEnumerable<KeyValuePair<string, string>> defaults, string identifier) =>
			defaults.SingleOrDefault(p => p.Key == identifier).Value;

		// The data a device would report for these defaults.
		private static PropertyGroup DeviceData(IEnumerable<KeyValuePair<string, string>> defaults) =>
			new PropertyGroup(defaults.Select(p =>
				p.Value == "true" || p.Value == "false" ? new BoolPropertyItem(p.Key, p.Value == "true") :
				decimal.TryParse(p.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out var number) ? new NumericPropertyItem(p.Key, number) :
				(PropertyItem)new ChoicePropertyItem(p.Key, new Choice(p.Value))));

		/// <summary>
		/// An empty group, so every lookup in it gives null. CurrentClosestPreset must still return
		/// a preset then, and the tests expect the off or disabled one. DeviceData builds its group
		/// with ToDictionary, which throws on a duplicate key, so it too rejects a list with
		/// repeated keys.
		/// </summary>
		private static readonly PropertyGroup NoData = new PropertyGroup(Enumerable.Empty<PropertyItem>());

		/// <summary>
		/// Compares Facett with UNIQUE_1 across global settings, tunes and per-program defaults.
		/// Each group of asserts shows a key one model has and the other lacks or sets differently.
		/// </summary>
		[Fact]
		public void GivesEachModelTheFactoryDefaultsItsPlatformAndModelCallFor()
		{
			Assert.Equal("true", Value(FacettDefaults.GlobalDefaults, "VoicePromptsModule.Enabled"));
			Assert.Equal("60", Value(FacettDefaults.GlobalDefaults, "DeviceConfigModule.BatteryCheckInterval_s"));
			// A null result means the key is absent. UNIQUE_1 gets no voice-prompt or
			// device-config entries at all, yet it still has logging enabled.
			Assert.Null(Value(Unique1Defaults.GlobalDefaults, "VoicePromptsModule.Enabled"));
			Assert.Null(Value(Unique1Defaults.GlobalDefaults, "DeviceConfigModule.Enabled"));
			Assert.Equal("true", Value(Unique1Defaults.GlobalDefaults, "LoggingModule.Enabled"));

			// Facett's tunes have a power-up ramp level but no telecoil tune. UNIQUE_1 has the
			// telecoil tune and a 12 dB volume range.
			Assert.NotNull(Value(FacettDefaults.DefaultTunes, "TunesModule.PowerupRamp.Level_dB"));
			Assert.Null(Value(FacettDefaults.DefaultTunes, "TunesModule.Telecoil.Level_dB"));
			Assert.NotNull(Value(Unique1Defaults.DefaultTunes, "TunesModule.Telecoil.Level_dB"));
			Assert.Equal("12", Value(Unique1Defaults.DefaultTunes, "TunesModule.VolumeRange_dB"));

			// The same ENR key differs by program and model. Facett's Telecoil program gets 12 dB,
			// UNIQUE_1's Telecoil and Facett's Everyday get 8 dB, and Facett's Phone program has
			// ENR switched off.
			const string enrAttenuation = "EnrModule.Channels.0.MaxAttenuation_dB";
			Assert.Equal("12", Value(FacettDefaults.ProgramDefaults[ProgramCode.Telecoil], enrAttenuation));
			Assert.Equal("8", Value(Unique1Defaults.ProgramDefaults[ProgramCode.Telecoil], enrAttenuation));
			Assert.Equal("8", Value(FacettDefaults.ProgramDefaults[ProgramCode.Everyday], enrAttenuation));
			Assert.Equal("false", Value(FacettDefaults.ProgramDefaults[ProgramCode.Phone], "EnrModule.Enabled"));

			// On UNIQUE_1, XShape sets a WNR suppression strength of 10, and Music turns WNR off
			// where Everyday turns it on.
			Assert.Equal("10", Value(Unique1Defaults.ProgramDefaults[ProgramCode.XShape], "WnrModule.SuppressionStrength"));
			Assert.Equal("false", Value(Unique1Defaults.ProgramDefaults[ProgramCode.Music], "WnrModule.Enabled"));
			Assert.Equal("true", Value(Unique1Defaults.ProgramDefaults[ProgramCode.Everyday], "WnrModule.Enabled"));

			// Telecoil AGC is set per program: on in Facett's Small_Room, off in its Everyday, and
			// absent on UNIQUE_1.
			Assert.Equal("true", Value(FacettDefaults.ProgramDefaults[ProgramCode.Small_Room], "TelecoilAgcModule.Enabled"));
			Assert.Equal("false", Value(FacettDefaults.ProgramDefaults[ProgramCode.Everyday], "TelecoilAgcModule.Enabled"));
			Assert.Null(Value(Unique1Defaults.ProgramDefaults[ProgramCode.Small_Room], "TelecoilAgcModule.Enabled"));

			// Input routing differs. Facett's Everyday input is McadmModule with MCNS on;
			// UNIQUE_1's is FrontMicModule with MCE on.
			Assert.Equal("McadmModule", Value(FacettDefaults.ProgramDefaults[ProgramCode.Everyday], "InputModule"));
			Assert.Equal("FrontMicModule", Value(Unique1Defaults.ProgramDefaults[ProgramCode.Everyday], "InputModule"));
			Assert.Equal("true", Value(Unique1Defaults.ProgramDefaults[ProgramCode.Everyday], "MceModule.Enabled"));
			Assert.Equal("true", Value(FacettDefaults.ProgramDefaults[ProgramCode.Everyday], "McnsModule.Enabled"));
			// ProgramDefaults only holds the programs a model gets; Facett has no UserProgram key.
			Assert.False(FacettDefaults.ProgramDefaults.ContainsKey(ProgramCode.UserProgram));
		}

		/// <summary>
		/// GetDefaultTunesAtLevel keeps every key, in the same order, and rewrites levels and
		/// custom ids. Worked example: at level 80, VolumeUp's custom id becomes (1 &lt;&lt; 8) +
		/// 80 = 256 + 80 = 336. GetTuneLevelFromCustomId reads 80 back from Program3's id.
		/// </summary>
		[Fact]
		public void SetsTheTunesToALevel()
		{
			var original = Unique1Defaults.DefaultTunes.ToList();
			var atLevel = Unique1Defaults.GetDefaultTunesAtLevel(80).ToList();

			// Assert.Equal on two sequences compares element by element, so this checks order as
			// well as membership.
			Assert.Equal(original.Select(p => p.Key), atLevel.Select(p => p.Key));
			Assert.Equal("80", Value(atLevel, "TunesModule.VolumeUp.Level_dB"));
			// Entries that were 0 stay 0: the PowerupDelay level and the Telecoil custom id.
			// VolumeRange_dB is not a level and keeps its 12.
			Assert.Equal("0", Value(atLevel, "TunesModule.PowerupDelay.Level_dB"));
			Assert.Equal(((1 << 8) + 80).ToString(), Value(atLevel, "TunesModule.VolumeUp.CustomId"));
			Assert.Equal(80, EulearDefaults.GetTuneLevelFromCustomId(decimal.Parse(Value(atLevel, "TunesModule.Program3.CustomId"))));
			Assert.Equal("0", Value(atLevel, "TunesModule.Telecoil.CustomId"));
			Assert.Equal("12", Value(atLevel, "TunesModule.VolumeRange_dB"));

			// Levels of 151 and -1 are refused with ArgumentException; 80 is accepted.
			Assert.Throws<ArgumentException>(() => Unique1Defaults.GetDefaultTunesAtLevel(151));
			Assert.Throws<ArgumentException>(() => Unique1Defaults.GetDefaultTunesAtLevel(-1));
			// The number of .Level_dB entries now at 80 equals the number that were nonzero
			// before, which fits zero levels being left alone.
			Assert.Equal(original.Count(p => p.Key.EndsWith(".Level_dB") && p.Value != "0"), atLevel.Count(p => p.Key.EndsWith(".Level_dB") && p.Value == "80"));
		}

		/// <summary>
		/// The level is carried in a custom id's low byte when the high byte is 1 or 5: (5 &lt;&lt;
		/// 8) + 55 = 1335 decodes to 55. With a high byte of 0x40 (16439), with no high byte (plain
		/// 55), or with an id as large as 10^12, the test expects 70 instead.
		/// </summary>
		[Fact]
		public void ReadsTheLevelBackFromACustomId()
		{
			// Facett's default Standby tune id is expected to decode to a level of 60.
			Assert.Equal(60, EulearDefaults.GetTuneLevelFromCustomId(decimal.Parse(Value(FacettDefaults.DefaultTunes, "TunesModule.Standby.CustomId"))));
			Assert.Equal(55, EulearDefaults.GetTuneLevelFromCustomId((5 << 8) + 55));
			Assert.Equal(70, EulearDefaults.GetTuneLevelFromCustomId((0x40 << 8) + 55));
			Assert.Equal(70, EulearDefaults.GetTuneLevelFromCustomId(55));
			Assert.Equal(70, EulearDefaults.GetTuneLevelFromCustomId(1e12m));
		}

		/// <summary>
		/// LoggingModule.TotalUsage_h is a real key in Facett's global defaults, yet
		/// IsQualifiedIdentifierIgnored reports it as ignored. A bare "Logging" is not ignored, so
		/// the rule does not ignore every identifier that starts with that word.
		/// </summary>
		[Fact]
		public void IgnoresTheDataLoggingValues()
		{
			Assert.Contains(FacettDefaults.GlobalDefaults, p => p.Key == "LoggingModule.TotalUsage_h");
			Assert.True(FacettDefaults.IsQualifiedIdentifierIgnored("LoggingModule.TotalUsage_h"));
			Assert.False(FacettDefaults.IsQualifiedIdentifierIgnored("WnrModule.Enabled"));
			Assert.False(FacettDefaults.IsQualifiedIdentifierIgnored("Logging"));
		}

		/// <summary>
		/// Each module object on EulearDefaults gives defaults for a program and preset pair, and
		/// answers IsModuleSupported and IsPresetSupported. The asserts spot-check one value per
		/// module, then support across the models.
		/// </summary>
		[Fact]
		public void GivesAModulesPresetAndWhatAModelSupports()
		{
			// Presets map to concrete values: ENR VeryHigh gives 16 dB on channel 0, WNR Weak
			// gives a suppression strength of 4, and ISS High gives a 35 dB SPL threshold.
			Assert.Equal("16", Value(FacettDefaults.ENRModule.GetDefaults(ProgramCode.Everyday, EnrPresets.VeryHigh), "EnrModule.Channels.0.MaxAttenuation_dB"));
			Assert.Equal("4", Value(FacettDefaults.WnrModule.GetDefaults(ProgramCode.Music, WnrPresets.Weak), "WnrModule.SuppressionStrength"));
			Assert.Equal("35", Value(FacettDefaults.ISSModule.GetDefaults(ProgramCode.Music, IssPresets.High), "IssModule.Threshold_dBSPL"));
			Assert.Equal("true", Value(FacettDefaults.TelecoilAgcModule.GetDefaults(ProgramCode.Music, TelecoilAGCPresets.Enabled), "TelecoilAgcModule.Enabled"));
			// FeedbackReductionPreset pairs an AFS flag with a DFBC preset. SlowWeak is written as
			// the choice identifier SlowWeakDfbc, the form ValueAsString gives a choice.
			Assert.Equal("SlowWeakDfbc", Value(FacettDefaults.FeedbackReductionModule.GetDefaults(ProgramCode.Music, new FeedbackReductionPreset(true, DfbcPresets.SlowWeak)), "DfbcModule.Mode"));
			// InputModuleData takes a flag, an input mode, a polar pattern and an omni threshold.
			// The pattern is written to McadmModule channel 1's FixedPolarPattern.
			Assert.Equal("BiDirectional", Value(FacettDefaults.InputModule.GetDefaults(ProgramCode.Music,
				new InputModuleData(true, InputModePresets.McadmMode, PolarPattern.BiDirectional, OmniThreshold.AllRounder)), "McadmModule.Channels.1.FixedPolarPattern"));

			// Both Facett and UNIQUE_1 support all three modules, including the strongest presets
			// checked here: Extreme, VeryStrong and High.
			foreach (var defaults in new[] { FacettDefaults, Unique1Defaults })
			{
				Assert.True(defaults.ENRModule.IsModuleSupported && defaults.ENRModule.IsPresetSupported(EnrPresets.Extreme));
				Assert.True(defaults.WnrModule.IsModuleSupported && defaults.WnrModule.IsPresetSupported(WnrPresets.VeryStrong));
				Assert.True(defaults.ISSModule.IsModuleSupported && defaults.ISSModule.IsPresetSupported(IssPresets.High));
			}

			// A firmware-downgraded model keeps ENR, WNR and ISS, switched off; an E4 Success has none of them.
			Assert.False(DowngradedDefaults.ENRModule.IsModuleSupported);
			Assert.True(DowngradedDefaults.ENRModule.IsPresetSupported(EnrPresets.Off));
			Assert.False(DowngradedDefaults.ENRModule.IsPresetSupported(EnrPresets.Low));
			Assert.True(DowngradedDefaults.WnrModule.IsPresetSupported(WnrPresets.Off));
			Assert.False(DowngradedDefaults.WnrModule.IsPresetSupported(WnrPresets.Weak));
			Assert.True(DowngradedDefaults.ISSModule.IsPresetSupported(IssPresets.Off));
			Assert.False(DowngradedDefaults.ISSModule.IsPresetSupported(IssPresets.Low));
			// E4_Success refuses even the Off presets, and its ENR GetDefaults gives an empty
			// list. An unsupported module therefore writes nothing rather than writing itself off.
			Assert.False(E4SuccessDefaults.ENRModule.IsPresetSupported(EnrPresets.Off));
			Assert.False(E4SuccessDefaults.WnrModule.IsPresetSupported(WnrPresets.Off));
			Assert.False(E4SuccessDefaults.ISSModule.IsPresetSupported(IssPresets.Off));
			Assert.Empty(E4SuccessDefaults.ENRModule.GetDefaults(ProgramCode.Everyday));

			// Telecoil AGC is supported on Facett. UNIQUE_1 refuses even Disabled and gives no
			// defaults when asked for Enabled.
			Assert.True(FacettDefaults.TelecoilAgcModule.IsPresetSupported(TelecoilAGCPresets.Enabled));
			Assert.False(Unique1Defaults.TelecoilAgcModule.IsModuleSupported);
			Assert.False(Unique1Defaults.TelecoilAgcModule.IsPresetSupported(TelecoilAGCPresets.Disabled));
			Assert.Empty(Unique1Defaults.TelecoilAgcModule.GetDefaults(ProgramCode.Small_Room, TelecoilAGCPresets.Enabled));

			// DFBC FastWeak is supported on UNIQUE_1 but not on E4_Success, which does accept
			// SlowStrong.
			Assert.True(Unique1Defaults.FeedbackReductionModule.IsPresetSupported(new FeedbackReductionPreset(true, DfbcPresets.FastWeak)));
			Assert.False(E4SuccessDefaults.FeedbackReductionModule.IsPresetSupported(new FeedbackReductionPreset(true, DfbcPresets.FastWeak)));
			Assert.True(E4SuccessDefaults.FeedbackReductionModule.IsPresetSupported(new FeedbackReductionPreset(true, DfbcPresets.SlowStrong)));

			// The MCADM theatre hyper-cardioid mode is supported on Facett only, and the DDM
			// cardioid mode only on UNIQUE_1. Telecoil input mode is refused for InsioNxPl on E2.
			var theatre = new InputModuleData(false, InputModePresets.McadmMode, PolarPattern.TheatreHyperCardioid, OmniThreshold.AllRounder);
			Assert.True(FacettDefaults.InputModule.IsPresetSupported(theatre));
			Assert.False(Unique1Defaults.InputModule.IsPresetSupported(theatre));
			Assert.True(Unique1Defaults.InputModule.IsPresetSupported(new InputModuleData(false, InputModePresets.DdmMode, PolarPattern.Cardioid, null)));
			Assert.False(FacettDefaults.InputModule.IsPresetSupported(new InputModuleData(false, InputModePresets.DdmMode, PolarPattern.Cardioid, null)));
			Assert.False(EulearDefaults.GetDefaults(Zenvarel(ZenvarelModelCode.InsioNxPl, HearingAidPlatform.E2)).InputModule
				.IsPresetSupported(new InputModuleData(false, InputModePresets.TelecoilMode, PolarPattern.OmniDirectional, null)));
		}

		/// <summary>
		/// Round trip for every enum value the module supports: write its Everyday defaults, turn
		/// them into device data, and expect CurrentClosestPreset to give back that same preset.
		/// Two supported presets with identical defaults would fail here. With no data at all, the
		/// module must report notSupported.
		/// </summary>
		private static void AssertRecognisesEachPreset<TPreset>(IProgramModule<TPreset> module, TPreset notSupported) where TPreset : struct
		{
			foreach (var preset in Enum.GetValues(typeof(TPreset)).Cast<TPreset>().Where(module.IsPresetSupported))
			{
				Assert.Equal(preset, module.CurrentClosestPreset(DeviceData(module.GetDefaults(ProgramCode.Everyday, preset)), ProgramCode.Everyday));
			}
			Assert.Equal(notSupported, module.CurrentClosestPreset(NoData, ProgramCode.Everyday));
		}

		/// <summary>
		/// Runs the round trip for the four single-enum modules. It then does it by hand for the
		/// feedback and input modules, whose presets are built from several values.
		/// </summary>
		[Fact]
		public void RecognisesThePresetADeviceHolds()
		{
			// With no data, ENR, WNR and ISS read as Off and telecoil AGC reads as Disabled.
			AssertRecognisesEachPreset(FacettDefaults.ENRModule, EnrPresets.Off);
			AssertRecognisesEachPreset(FacettDefaults.WnrModule, WnrPresets.Off);
			AssertRecognisesEachPreset(FacettDefaults.ISSModule, IssPresets.Off);
			AssertRecognisesEachPreset(FacettDefaults.TelecoilAgcModule, TelecoilAGCPresets.Disabled);

			var feedback = new FeedbackReductionPreset(true, DfbcPresets.SlowWeak);
			Assert.Equal(feedback, FacettDefaults.FeedbackReductionModule.CurrentClosestPreset(
				DeviceData(FacettDefaults.FeedbackReductionModule.GetDefaults(ProgramCode.Everyday, feedback)), ProgramCode.Everyday));
			// With no data, feedback reduction reads as AFS off with DFBC Off.
			Assert.Equal(new FeedbackReductionPreset(false, DfbcPresets.Off), FacettDefaults.FeedbackReductionModule.CurrentClosestPreset(NoData, ProgramCode.Everyday));

			// An input preset with every field set, including the SpeechInNoise threshold,
			// survives the round trip on Facett.
			var input = new InputModuleData(true, InputModePresets.McadmMode, PolarPattern.TheatreHyperCardioid, OmniThreshold.SpeechInNoise);
			Assert.Equal(input, FacettDefaults.InputModule.CurrentClosestPreset(
				DeviceData(FacettDefaults.InputModule.GetDefaults(ProgramCode.Everyday, input)), ProgramCode.Everyday));
			// With no data, input reads as the front mic, omni-directional, with a null threshold.
			Assert.Equal(new InputModuleData(false, InputModePresets.FrontMicMode, PolarPattern.OmniDirectional, null),
				FacettDefaults.InputModule.CurrentClosestPreset(NoData, ProgramCode.Everyday));
		}

		[Fact]
		public void RecognisesTheFeedbackReductionADeviceReports()
		{
			// Builds device data by hand from an AFS flag, a DFBC flag and a DFBC mode choice, all
			// read on UNIQUE_1's Phone program.
			PropertyGroup Reported(bool afs, bool dfbc, Choice mode) => new PropertyGroup(new PropertyItem[]
			{
				new BoolPropertyItem("AfsModule.Enabled", afs),
				new BoolPropertyItem("DfbcModule.Enabled", dfbc),
				new ChoicePropertyItem("DfbcModule.Mode", mode),
			});

			var module = Unique1Defaults.FeedbackReductionModule;
			// DFBC on with SlowFbc gives Slow, with AFS off. DFBC off gives Off whatever the mode
			// holds. An unknown mode identifier, "Other", with DFBC on is expected to give
			// FastStrong.
			Assert.Equal(new FeedbackReductionPreset(false, DfbcPresets.Slow), module.CurrentClosestPreset(Reported(false, true, DfbcModeChoice.SlowFbc), ProgramCode.Phone));
			Assert.Equal(new FeedbackReductionPreset(true, DfbcPresets.Off), module.CurrentClosestPreset(Reported(true, false, DfbcModeChoice.SlowFbc), ProgramCode.Phone));
			Assert.Equal(new FeedbackReductionPreset(true, DfbcPresets.FastStrong), module.CurrentClosestPreset(Reported(true, true, new Choice("Other")), ProgramCode.Phone));
		}

		[Fact]
		public void RecognisesTheInputModeADeviceReports()
		{
			// The DDM items are fixed at FixedDirectionalMic and SuperCardioid in every call, so
			// any result with SuperCardioid shows the DDM items were read. The MCADM mode, the two
			// channel patterns and the channel 1 threshold vary per case.
			PropertyGroup Reported(string inputModule, Choice mcadmMode, Choice pattern0, Choice pattern1, decimal omniThreshold) => new PropertyGroup(new PropertyItem[]
			{
				new ChoicePropertyItem("InputModule", new Choice(inputModule)),
				new ChoicePropertyItem("DdmModule.DdmMode", DdmModeChoice.FixedDirectionalMic),
				new ChoicePropertyItem("DdmModule.FixedPolarPattern", PolarPatternChoice.SuperCardioid),
				new ChoicePropertyItem("McadmModule.McadmMode", mcadmMode),
				new ChoicePropertyItem("McadmModule.Channels.0.FixedPolarPattern", pattern0),
				new ChoicePropertyItem("McadmModule.Channels.1.FixedPolarPattern", pattern1),
				new NumericPropertyItem("McadmModule.Channels.1.OmniThreshold_dBSPL", omniThreshold),
			});

			var facett = FacettDefaults.InputModule;
			// McadmModule in adaptive mode gives flag true and channel 1's pattern, Cardioid. A
			// threshold of 60 reads as SpeechInQuiet.
			Assert.Equal(new InputModuleData(true, InputModePresets.McadmMode, PolarPattern.Cardioid, OmniThreshold.SpeechInQuiet),
				facett.CurrentClosestPreset(Reported(McadmPropertyItemIds.McadmModule, DdmModeChoice.AdaptiveDirectionalMic, PolarPatternChoice.HyperCardioid, PolarPatternChoice.Cardioid, 60), ProgramCode.Everyday));
			// Fixed mode with channel 0 omni and channel 1 HyperCardioid reads as
			// TheatreHyperCardioid with flag false. A threshold of 40 reads as AllRounder.
			Assert.Equal(new InputModuleData(false, InputModePresets.McadmMode, PolarPattern.TheatreHyperCardioid, OmniThreshold.AllRounder),
				facett.CurrentClosestPreset(Reported(McadmPropertyItemIds.McadmModule, DdmModeChoice.FixedDirectionalMic, PolarPatternChoice.OmniDirectional, PolarPatternChoice.HyperCardioid, 40), ProgramCode.Everyday));
			// With DdmModule selected, DDM's SuperCardioid is used rather than the MCADM channel
			// patterns, and a threshold of 47 reads as SpeechInNoise.
			Assert.Equal(new InputModuleData(false, InputModePresets.DdmMode, PolarPattern.SuperCardioid, OmniThreshold.SpeechInNoise),
				facett.CurrentClosestPreset(Reported(DdmPropertyItemIds.DdmModule, DdmModeChoice.AdaptiveDirectionalMic, PolarPatternChoice.Cardioid, PolarPatternChoice.Cardioid, 47), ProgramCode.Everyday));
			// FrontMicModule still carries the DDM pattern and the MCADM threshold into the
			// result.
			Assert.Equal(new InputModuleData(false, InputModePresets.FrontMicMode, PolarPattern.SuperCardioid, OmniThreshold.SpeechInNoise),
				facett.CurrentClosestPreset(Reported("FrontMicModule", DdmModeChoice.AdaptiveDirectionalMic, PolarPatternChoice.Cardioid, PolarPatternChoice.Cardioid, 47), ProgramCode.Everyday));
			// On UNIQUE_1, RearMicModule takes the DDM pattern, but the threshold comes back null.
			Assert.Equal(new InputModuleData(false, InputModePresets.RearMicMode, PolarPattern.SuperCardioid, null),
				Unique1Defaults.InputModule.CurrentClosestPreset(Reported("RearMicModule", DdmModeChoice.AdaptiveDirectionalMic, PolarPatternChoice.Cardioid, PolarPatternChoice.Cardioid, 47), ProgramCode.Everyday));
		}
	}
}
