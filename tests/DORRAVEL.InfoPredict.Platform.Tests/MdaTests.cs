/*
 * Checks Mda, which wraps an MDA's raw bytes. It covers reading each byte layout, writing serial,
 * client name, audiograms, program codes, the speech perception test and names back into the
 * bytes, and choosing a model's default. Nearly every write is checked through Reread, which
 * rebuilds an Mda from Data, so a value that never reaches the bytes fails. The helpers copy Data
 * with ToArray, so each call starts from its own bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORRAVEL.Models.Audiology;
using DORRAVEL.Models.Device;
using DORRAVEL.Models.Fitting;
using DynamicHearing.Eulear.EulearApi;
using Xunit;
using static DORRAVEL.InfoPredict.Platform.Tests.Models;

namespace DORRAVEL.InfoPredict.Platform.Tests
{
	public class MdaTests
	{
		/// <summary>
		/// Three default layouts: DORRAVEL Facett, ZENVAREL Twist and ZENVAREL BTE_32_LOC. The
		/// tests below show they differ in fields, offsets and byte order.
		/// </summary>
		private static Mda Facett() => Mda.FromBytes(Mda.GetDefault(DorravelModelCode.Facett).Data.ToArray());
		private static Mda Twist() => Mda.FromBytes(Mda.GetDefault(ZenvarelModelCode.Twist).Data.ToArray());
		private static Mda Wolverine() => Mda.FromBytes(Mda.GetDefault(ZenvarelModelCode.BTE_32_LOC).Data.ToArray());

		// What a device would give back after the MDA is written to it.
		private static Mda Reread(Mda mda) => Mda.FromBytes(mda.Data.ToArray());

		[Fact]
		public void ReadsEachLayout()
		{
			// Facett's layout has no ZENVAREL model id (Unknown) and no model name. It holds eight
			// program codes, with Music in slot 2, no bone conduction levels and an all-zero
			// 30-byte SPT.
			var facett = Facett();
			Assert.Equal(ZenvarelModelCode.Unknown, facett.Model);
			Assert.Equal("000FAA0000", facett.Serial);
			Assert.Equal("D Demo", facett.ClientName);
			Assert.Equal(1, facett.Side);
			Assert.Equal(1, facett.Tube.TubeId);
			Assert.Equal(8, facett.ProgramCodes.Count);
			Assert.Equal(ProgramCode.Music, facett.ProgramCodes[2]);
			Assert.Equal(35, facett.HearingThresholdLevels[1000]);
			Assert.Empty(facett.BoneConductionLevels);
			Assert.Equal(new byte[30], facett.SpeechPerceptionTest.ToBytes());
			Assert.Null(facett.ModelName);

			// Twist's layout holds four program codes plus a user-given name, a model name and a
			// manufacturer name.
			var twist = Twist();
			Assert.Equal(ZenvarelModelCode.Twist, twist.Model);
			Assert.Equal("12222222", twist.Serial);
			Assert.Equal("D Demo", twist.ClientName);
			Assert.Equal(2, twist.Tube.TubeId);
			Assert.Equal(new[] { ProgramCode.Everyday, ProgramCode.Noise, ProgramCode.Music, ProgramCode.Telecoil }, twist.ProgramCodes.Values);
			Assert.Equal(60, twist.HearingThresholdLevels[6000]);
			Assert.Empty(twist.InsituComfortLevels);
			Assert.Equal("Demo", twist.UserGivenName);
			Assert.Equal("Twist", twist.ModelName);
			Assert.Equal("ZENVAREL", twist.ManufacturerName);

			// BTE_32_LOC has Telecoil in program slot 4 and no model name.
			var wolverine = Wolverine();
			Assert.Equal(ZenvarelModelCode.BTE_32_LOC, wolverine.Model);
			Assert.Equal("12222222", wolverine.Serial);
			Assert.Equal(ProgramCode.Telecoil, wolverine.ProgramCodes[4]);
			Assert.Null(wolverine.ModelName);

			// Input that is too short, 95 bytes or none, throws InvalidOperationException rather
			// than giving a partial MDA.
			Assert.Throws<InvalidOperationException>(() => Mda.FromBytes(new byte[95]));
			Assert.Throws<InvalidOperationException>(() => Mda.FromBytes(new byte[0]));
		}

		/// <summary>
		/// Program bytes at 112, 114 and 116 are set to 1, 8 and 9, the values ProgramCode leaves
		/// free. They read as Custom (0x101), Streaming (0x108) and Theatre (0x109).
		/// </summary>
		[Fact]
		public void ReadsOldProgramCodesAndClampsHearingLevels()
		{
			var bytes = Facett().Data.ToArray();
			bytes[112] = 1;
			bytes[114] = 8;
			bytes[116] = 9;
			bytes[128] = 130;
			// unchecked is needed because (byte)-20 is an out-of-range constant, which C# refuses
			// to compile otherwise; it wraps to 236. The test expects 125 Hz (130) to clamp to 120
			// and 250 Hz to clamp to -10.
			bytes[130] = unchecked((byte)-20);
			bytes[131] = 0xFF;
			var mda = Mda.FromBytes(bytes);
			Assert.Equal(new[] { ProgramCode.Custom, ProgramCode.Streaming, ProgramCode.Theatre }, mda.ProgramCodes.Values.Take(3));
			Assert.Equal(120, mda.HearingThresholdLevels[125]);
			Assert.Equal(-10, mda.HearingThresholdLevels[250]);
		}

		[Fact]
		public void EmptiesTheAudiogramsOfAKnownBadMda()
		{
			// A fixed HTL pattern is copied in at offset 100 of a 258-byte image. Byte 69 holds
			// the ZENVAREL model id.
			var badHtl = new byte[] { 0, 20, 0, 20, 0, 20, 0, 20, 0, 25, 0, 35, 0, 40, 0, 45, 0, 45, 0, 30, 0, 255, 0, 255, 0, 255, 0, 255, 0, 255, 0, 255, 0, 255, 0, 255, 0, 255, 0, 255, 0, 67, 0, 75, 0, 71, 0, 69, 0, 70, 0, 84, 0, 83, 0, 85, 0, 85, 0, 76 };
			var bytes = new byte[258];
			badHtl.CopyTo(bytes, 100);
			bytes[69] = (byte)ZenvarelModelCode.SonacomSmo;
			var bad = Mda.FromBytes(bytes.ToArray());
			// As SonacomSmo, both the HTL and the in-situ comfort levels come back empty. The same
			// bytes as UNIQUE_1 keep 10 HTL points.
			Assert.Empty(bad.HearingThresholdLevels);
			Assert.Empty(bad.InsituComfortLevels);

			bytes[69] = (byte)ZenvarelModelCode.UNIQUE_1;
			Assert.Equal(10, Mda.FromBytes(bytes).HearingThresholdLevels.Count);
		}

		[Fact]
		public void WritesSerialAndClientName()
		{
			var wolverine = Wolverine();
			// On BTE_32_LOC, a serial longer than 9 characters is cut to its first 9, so
			// 12345678901 rereads as 123456789. The six bytes from offset 34 pin how a 7-character
			// serial is laid out.
			wolverine.Serial = "1234567";
			Assert.Equal("1234567", Reread(wolverine).Serial);
			Assert.Equal(new byte[] { 0, 32, 0, 32, 0, 49 }, wolverine.Data.Skip(34).Take(6));
			wolverine.Serial = "12345678901";
			Assert.Equal("123456789", Reread(wolverine).Serial);

			// The BTE_32_LOC name field is short, so WillClientNameFit says no. The 29-character
			// name is written as an initial plus the surname, cut to 16 characters: J
			// Smithson-Worth. A short name is kept whole.
			Assert.False(wolverine.WillClientNameFit("Jonathan Smithson-Worthington"));
			wolverine.ClientName = "Jonathan Smithson-Worthington";
			Assert.Equal("J Smithson-Worth", Reread(wolverine).ClientName);
			wolverine.ClientName = "Jane Doe";
			Assert.Equal("Jane Doe", Reread(wolverine).ClientName);

			// Facett's layout takes both the 12-character serial and the full 29-character name.
			var facett = Facett();
			facett.Serial = "123-ABC-4567";
			facett.ClientName = "Jonathan Smithson-Worthington";
			Assert.True(facett.WillClientNameFit("Jonathan Smithson-Worthington"));
			Assert.Equal("123-ABC-4567", Reread(facett).Serial);
			Assert.Equal("Jonathan Smithson-Worthington", Reread(facett).ClientName);
		}

		[Fact]
		public void WritesAudiograms()
		{
			// Audiograms act as dictionaries keyed by frequency in Hz. Adding a frequency twice
			// throws, 1001 Hz is refused too, and Remove reports whether the point was there.
			var mda = Twist();
			mda.BoneConductionLevels.Add(1000, 40);
			Assert.Throws<ArgumentException>(() => mda.BoneConductionLevels.Add(1000, 45));
			Assert.Throws<ArgumentException>(() => mda.BoneConductionLevels.Add(1001, 45));
			Assert.True(mda.HearingThresholdLevels.Remove(500));
			Assert.False(mda.HearingThresholdLevels.Remove(500));
			// The whole in-situ comfort map can be replaced by assignment.
			mda.InsituComfortLevels = new Dictionary<int, int> { { 250, 80 }, { 4000, 95 } };

			var reread = Reread(mda);
			Assert.Equal(new[] { new KeyValuePair<int, int>(1000, 40) }, reread.BoneConductionLevels);
			Assert.False(reread.HearingThresholdLevels.ContainsKey(500));
			// Once 500 Hz is removed, Twist's bytes 104 and 105 are expected to read 0 and 0xFF.
			Assert.Equal(new byte[] { 0, 0xFF }, mda.Data.Skip(104).Take(2));
			Assert.Equal(new[] { 250, 4000 }, reread.InsituComfortLevels.Keys);
			Assert.Equal(95, reread.InsituComfortLevels[4000]);

			mda.HearingThresholdLevels.Clear();
			Assert.Empty(Reread(mda).HearingThresholdLevels);
		}

		[Fact]
		public void WritesProgramCodesWithTheirRslProgramIds()
		{
			var twist = Twist();
			// In Twist's layout, the four bytes from 353 hold one RSL program id per slot. After
			// slots 2 and 3 become Streaming and Automatic, they are expected to read 14, 18, 19
			// and 5.
			twist.ProgramCodes[2] = ProgramCode.Streaming;
			twist.ProgramCodes[3] = ProgramCode.Automatic;
			Assert.Equal(ProgramCode.Streaming, Reread(twist).ProgramCodes[2]);
			Assert.Equal(new byte[] { 14, 18, 19, 5 }, twist.Data.Skip(353).Take(4));

			var facett = Facett();
			// Facett accepts slot 8, which rereads as Theatre, but slot 9 throws
			// ArgumentException.
			facett.ProgramCodes[8] = ProgramCode.Theatre;
			Assert.Equal(ProgramCode.Theatre, Reread(facett).ProgramCodes[8]);
			Assert.Throws<ArgumentException>(() => facett.ProgramCodes[9] = ProgramCode.Music);
		}

		[Fact]
		public void WritesTheSpeechPerceptionTest()
		{
			var test = SpeechPerceptionTest.FromBytes(Enumerable.Range(1, 30).Select(i => (byte)i).ToArray());

			// The 30 SPT bytes land at offset 226 on BTE_32_LOC with each pair swapped (1, 2, 3, 4
			// becomes 2, 1, 4, 3), and in order at offset 188 on Facett. Both reread unchanged.
			var wolverine = Wolverine();
			wolverine.SpeechPerceptionTest = test;
			Assert.Equal(new byte[] { 2, 1, 4, 3 }, wolverine.Data.Skip(226).Take(4));
			Assert.Equal(test.ToBytes(), Reread(wolverine).SpeechPerceptionTest.ToBytes());

			var facett = Facett();
			facett.SpeechPerceptionTest = test;
			Assert.Equal(new byte[] { 1, 2, 3, 4 }, facett.Data.Skip(188).Take(4));
			Assert.Equal(test.ToBytes(), Reread(facett).SpeechPerceptionTest.ToBytes());
			// Setting null writes 30 zero bytes rather than failing.
			facett.SpeechPerceptionTest = null;
			Assert.Equal(new byte[30], Reread(facett).SpeechPerceptionTest.ToBytes());
		}

		[Fact]
		public void WritesTheEzairoNames()
		{
			var twist = Twist();
			twist.UserGivenName = "Left ear";
			twist.ModelName = "Twist Pro";
			// This manufacturer name is too long for its field and rereads without its final
			// letter.
			twist.ManufacturerName = "ZENVAREL Hörtechnik GmbH";
			var reread = Reread(twist);
			Assert.Equal("Left ear", reread.UserGivenName);
			Assert.Equal("Twist Pro", reread.ModelName);
			Assert.Equal("ZENVAREL Hörtechnik Gmb", reread.ManufacturerName);

			// Layouts without these names throw NotSupportedException on set: the model name on
			// BTE_32_LOC and the user-given name on Facett.
			Assert.Throws<NotSupportedException>(() => Wolverine().ModelName = "BTE");
			Assert.Throws<NotSupportedException>(() => Facett().UserGivenName = "Left ear");
		}

		[Fact]
		public void OverwritesTheWholeMda()
		{
			// Overwrite keeps Data at 258 bytes. Shorter input is zero-padded, so two bytes become
			// 1, 2 followed by 256 zeros.
			var mda = Wolverine();
			mda.Overwrite(Twist().Data);
			Assert.Equal(ZenvarelModelCode.Twist, Reread(mda).Model);
			Assert.Equal(258, mda.Data.Count);

			mda.Overwrite(new byte[] { 1, 2 });
			Assert.Equal(new byte[] { 1, 2 }.Concat(new byte[256]), mda.Data);
		}

		[Fact]
		public void GivesTheDefaultMdaOfAModel()
		{
			// GetDefault takes either a Model or a model code, and both give the same Facett demo
			// MDA.
			var facett = Mda.GetDefault(Models.Facett());
			Assert.Equal("000FAA0000", facett.Serial);
			Assert.Equal("D Demo", facett.ClientName);

			Assert.Equal(ZenvarelModelCode.Twist, Mda.GetDefault(Zenvarel(ZenvarelModelCode.Twist, HearingAidPlatform.E2)).Model);
			Assert.Equal(ZenvarelModelCode.BTE_32_LOC, Mda.GetDefault(ZenvarelModelCode.BTE_32_LOC).Model);
			Assert.Equal(ProgramCode.Music, Mda.GetDefault(DorravelModelCode.Facett).ProgramCodes[2]);
		}

		[Fact]
		public void RefusesAModelWithoutADefaultMda()
		{
			// UNIQUE_1 and Opal have no default and throw ArgumentException. A Model built from
			// version 2.2.0, either on E4_Wolverine with ZENVAREL or on E2 with an Unknown
			// manufacturer, throws InvalidOperationException instead.
			Assert.Throws<ArgumentException>(() => Mda.GetDefault(Zenvarel(ZenvarelModelCode.UNIQUE_1)));
			Assert.Throws<ArgumentException>(() => Mda.GetDefault(DorravelModelCode.Opal));
			Assert.Throws<InvalidOperationException>(() => Mda.GetDefault(new Model(HearingAidPlatform.E4_Wolverine, new Version(2, 2, 0), Manufacturer.ZENVAREL, 64)));
			Assert.Throws<InvalidOperationException>(() => Mda.GetDefault(new Model(HearingAidPlatform.E2, new Version(2, 2, 0), Manufacturer.Unknown, 64)));
		}

		[Fact]
		public void TellsARealClientNameFromADemoOne()
		{
			// The default Twist MDA carries a demo client name, so IsRealClientName is false until
			// a real name is set.
			var mda = Mda.GetDefault(ZenvarelModelCode.Twist);
			Assert.False(mda.IsRealClientName);
			mda.ClientName = "Jane Doe";
			Assert.True(mda.IsRealClientName);
		}

		/// <summary>
		/// Empty, "qa" and names with demo, test or client words are refused, yet "Testament
		/// Clientele" is accepted. So the check is not a plain substring match on "test" or
		/// "client".
		/// </summary>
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
