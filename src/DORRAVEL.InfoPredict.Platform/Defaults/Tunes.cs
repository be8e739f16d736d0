/*
 * Rewrites tune defaults to a chosen level and packs a tune identifier and a level into one
 * integer. The tune id sits above the low eight bits and the level sits in them.
 * GetDetailsFromIdentifier unpacks such a value and falls back to Unknown at level 70 when the id
 * is undefined or the level lies outside 0–150.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PropertyDefault = System.Collections.Generic.KeyValuePair<string, string>;

namespace DORRAVEL.InfoPredict.Defaults
{
	internal static class Tunes
	{
		internal enum TuneCustomId
		{
			Unknown = 0,
			VolumeUp = 1,
			/// <summary>
			/// Volume shares value 1 with VolumeUp, so VolumeDown is 2, and KnownDistinctCustomIds
			/// drops the duplicate.
			/// </summary>
			Volume = 1,
			VolumeDown,
			VolumeMax,
			VolumeMin,
			Program0,
			Program1,
			Program2,
			Program3,
			Program4,
			Program5,
			LowBatteryWarning,
			BatteryDead,
			PowerupDelay,
			PowerupRamp,
			Standby,
		}

		internal static readonly Range<int> AllowableEulearLevel = new Range<int>(min: 0, max: 150);
		private const int DefaultLevel = 70;
		private static readonly Tuple<TuneCustomId, int> UnrecognisedHeader = Tuple.Create(TuneCustomId.Unknown, DefaultLevel);
		private const int IdentifierTuneIdBitOffset = 8;
		private const int IdentifierLevelBitMask = 0xff;

		public static void ThrowIfOutsideEulearRange(int level_dBSPL)
		{
			if (!AllowableEulearLevel.Includes(level_dBSPL))
				throw new ArgumentException("Tune note level values must be within the interval [0, 150]");
		}

		private static PropertyDefault WithLevel(PropertyDefault original, string levelString)
		{
			// Only level properties with a nonzero value are replaced, so a zero level stays zero.
			if (original.Value != "0" && original.Key.EndsWith(".Level_dB"))
				return new PropertyDefault(original.Key, levelString);
			else
				return original;
		}

		private static PropertyDefault SetCustomId(PropertyDefault original, int level)
		{
			if (!original.Key.EndsWith(".CustomId"))
				return original;

			// The value is parsed as an int and re-packed with the new level only when it decodes
			// to a known id and a valid level.
			var idAndLevel = GetDetailsFromIdentifier(int.Parse(original.Value));
			if (idAndLevel.Item1 == TuneCustomId.Unknown)
				return original;

			return new PropertyDefault(original.Key, GetCustomIdentifier(idAndLevel.Item1, level).ToString());
		}

		public static IEnumerable<PropertyDefault> GetDefaultTunesWithLevel(IEnumerable<PropertyDefault> original, int level_dBSPL)
		{
			var levelString = level_dBSPL.ToString();
			return original.Select(kv => WithLevel(SetCustomId(kv, level_dBSPL), levelString));
		}

		internal static IEnumerable<TuneCustomId> KnownDistinctCustomIds =>
			((TuneCustomId[])Enum.GetValues(typeof(TuneCustomId))).Where(x => x != TuneCustomId.Unknown).Distinct();

		internal static int GetCustomIdentifier(TuneCustomId id, int level)
		{
			// For example, VolumeDown (2) at level 70 packs to (2 << 8) + 70 = 582.
			return (((int)id) << IdentifierTuneIdBitOffset) + level;
		}

		private static Tuple<TuneCustomId, int> DeserialiseIdentifier(int customIdentifier)
		{
			var level = customIdentifier & IdentifierLevelBitMask;
			// 582 & 0xff gives level 70, and (582 − 70) >> 8 gives id 2.
			return Tuple.Create((TuneCustomId)((customIdentifier - level) >> IdentifierTuneIdBitOffset), level);
		}

		private static bool IsValid(Tuple<TuneCustomId, int> identifier)
		{
			return identifier.Item1 != TuneCustomId.Unknown && Enum.IsDefined(typeof(TuneCustomId), identifier.Item1) && AllowableEulearLevel.Includes(identifier.Item2);
		}

		public static Tuple<TuneCustomId, int> GetDetailsFromIdentifier(decimal customIdentifier)
		{
			// Decimals outside the int range map straight to the unrecognised header; the cast
			// truncates any fractional part.
			if (customIdentifier > int.MaxValue || customIdentifier < int.MinValue)
				return UnrecognisedHeader;
			return GetDetailsFromIdentifier((int)customIdentifier);
		}

		internal static Tuple<TuneCustomId, int> GetDetailsFromIdentifier(int customIdentifier)
		{
			var deserialised = DeserialiseIdentifier(customIdentifier);
			if (!IsValid(deserialised))
				return UnrecognisedHeader;
			return deserialised;
		}
	}
}
