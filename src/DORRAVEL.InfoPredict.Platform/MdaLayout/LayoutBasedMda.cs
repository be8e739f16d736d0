/*
 * Reads and writes typed fields of an MDA byte image through a layout that derived classes supply,
 * which maps each MdaToken to a byte slot, a text encoding and a default byte order. Low-level
 * helpers check a slot against Data, then decode or encode single bytes, 16-bit words and
 * zero-padded text; reads come from Data while writes go to MdaRawCollection. The public overrides
 * look up a token's slot in mdaDataTypes and call those helpers, so a new layout changes only
 * offsets, not the properties. Hearing levels and program codes are exposed as MdaDictionary views
 * that are built lazily on first access. Setting a program code also rewrites the matching RSL
 * program entry when the layout has one.
 */
using DORRAVEL.Models.Audiology;
using DORRAVEL.Models.Device;
using DORRAVEL.Models.Fitting;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DORRAVEL.InfoPredict.Platform.MdaLayout
{
    /*
     * An MDA controller that can change it's internal layout, but still guarantee the expected output
     * I.e. using this abstract class as a base, the Mda can be described as physical presentation
     * agnostic. This approach could be taken with the equivalent XML structures as well, but we're under no
     * obligation to change these, and very determinate on how the results should be formatted subjectively.
     */
    internal abstract class LayoutBasedMda : Mda
    {
        /// <summary>
        /// Byte order used to combine two stored bytes into a 16-bit value; the numeric properties
        /// below all pass TypicalEndianness.
        /// </summary>
        internal enum Endianness
        {
            LittleEndian,
            BigEndian
        }

        /// <summary>
        /// Stored value that means no hearing level was recorded; reads return null for it, and
        /// writing null stores it.
        /// </summary>
        internal const int HearingLevelNoData = 0xFF;
        /// <summary>
        /// Keys of the three hearing-level dictionaries, one per frequency.
        /// </summary>
        internal static readonly int[] MdaFrequencies = { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000 };

        internal const int HearingLevelMinimum_dBHL = -10;
        internal const int HearingLevelMaximum_dBHL = 120;
        /// <summary>
        /// Decoded hearing levels are passed through Clamp on this range before being returned.
        /// </summary>
        internal static readonly Range<int> hearingLevelRange = Range.Create(HearingLevelMinimum_dBHL, HearingLevelMaximum_dBHL);

        /// <summary>
        /// The Lazy wrappers defer building each dictionary until its property is first read, so
        /// the slot lookup in mdaDataTypes happens then rather than during construction.
        /// </summary>
        private readonly Lazy<MdaDictionary<int>> hearingThresholdLevels;
        private readonly Lazy<MdaDictionary<int>> boneConductionLevels;
        private readonly Lazy<MdaDictionary<int>> insituComfortLevels;

        private readonly Lazy<MdaDictionary<ProgramCode>> programCodes;
        /// <summary>
        /// Stays null when the layout has no RSLProgramNames slot; RSLProgramCodes then returns
        /// null and SetProgramCode skips the coupled write.
        /// </summary>
        private readonly Lazy<MdaDictionary<RSLProgramId>> rslProgramCodes;

        /// <summary>
        /// Text encoding for a token's slot, used by every text read and write below.
        /// </summary>
        protected abstract Encoding GetEncoding(MdaToken slot);
        protected abstract Endianness TypicalEndianness { get; }
        /// <summary>
        /// Maps each supported token to its byte slot; properties that index it directly need their
        /// token present, while the optional text properties use TryGetValue instead.
        /// </summary>
        protected abstract IReadOnlyDictionary<MdaToken, MdaDataSlot> mdaDataTypes { get; }

        private void ThrowIfSlotOutOfRange(MdaDataSlot s)
        {
            // The end offset is exclusive: a 4-byte slot at offset 6 needs a Data.Count of at
            // least 10.
            if (s.OffsetBytes + s.LengthBytes > Data.Count)
            {
                throw new ArgumentException("Specified position and size does not lie within the bounds of the data");
            }
        }

        private void ThrowIfSlotOutOfRange(MdaDataSlot s, ICollection<byte> data)
        {
            // The data must fill the slot exactly; a shorter collection is rejected rather than
            // padded.
            if (data.Count != s.LengthBytes)
            {
                throw new ArgumentException("Data length does not match the slot size");
            }
            ThrowIfSlotOutOfRange(s);
        }

        /// <summary>
        /// Non-throwing form of the same bounds test.
        /// </summary>
        internal bool IsInRange(MdaDataSlot s)
        {
            return s.OffsetBytes + s.LengthBytes <= Data.Count;
        }

        internal IEnumerable<byte> YieldBytes(MdaDataSlot s)
        {
            ThrowIfSlotOutOfRange(s);
            // The iterator is a local function, so the bounds check above runs when YieldBytes is
            // called, not when enumeration starts.
            return YieldSlotBytes();

            IEnumerable<byte> YieldSlotBytes()
            {
                for (var i = 0; i < s.LengthBytes; i++)
                {
                    yield return Data[s.OffsetBytes + i];
                }
            }
        }

        internal IEnumerable<byte> YieldBytesReversed(MdaDataSlot s)
        {
            ThrowIfSlotOutOfRange(s);
            // Byte swapping works on whole 16-bit words, so a slot of odd length is rejected.
            if (!s.LengthInt16.HasValue)
            {
                throw new ArgumentException("Slot does not contain an even number of multibyte words");
            }
            // The checks run eagerly here; YieldSlotBytesReversed is a separate iterator, so
            // nothing in it runs until it is enumerated.
            return YieldSlotBytesReversed(s);
        }

        private IEnumerable<byte> YieldSlotBytesReversed(MdaDataSlot s)
        {
            for (var wordIndex = 0; wordIndex < s.LengthInt16; wordIndex++)
            {
                // Swaps each pair: a slot holding bytes A B C D yields B A D C.
                var byteOffsetToWord = s.OffsetBytes + wordIndex * 2;
                yield return Data[byteOffsetToWord + 1];
                yield return Data[byteOffsetToWord];
            }
        }

        private short GetInt16LittleEndian(byte first, byte second)
        {
            // Example: first 0x34 and second 0x12 give 0x1234; a second byte of 0x80 or more makes
            // the result negative.
            return (short)((second << 8) + first);
        }

        private short GetInt16BigEndian(byte first, byte second)
        {
            // Example: first 0x12 and second 0x34 give 0x1234.
            return (short)((first << 8) + second);
        }

        private Func<byte, byte, short> GetInt16Aggregation(Endianness endianness)
        {
            return endianness == Endianness.BigEndian ? (Func<byte, byte, short>)GetInt16BigEndian : GetInt16LittleEndian;
        }

        internal IEnumerable<short> YieldInt16Values(MdaDataSlot s, Endianness endianness)
        {
            // YieldBytes is called inside this iterator, so its bounds check runs on the first
            // MoveNext, not at call time.
            using (var bytes = YieldBytes(s).GetEnumerator())
            {
                var aggregation = GetInt16Aggregation(endianness);
                while (bytes.MoveNext())
                {
                    var firstByte = bytes.Current;
                    // Consecutive bytes are paired, so a 4-byte slot yields two values.
                    bytes.MoveNext();
                    var secondByte = bytes.Current;
                    yield return aggregation(firstByte, secondByte);
                }
            }
        }

        internal int GetIntegerValue(MdaDataSlot s, Endianness endianness)
        {
            // Only single-value slots are allowed: a 1-byte slot returns the byte unsigned (0 to
            // 255), a 2-byte slot returns the signed 16-bit value, so 0xFFFF reads as -1.
            switch (s.LengthBytes)
            {
                case 1: return Data[s.OffsetBytes];
                case 2: return GetInt16Value(s, endianness);
                default: throw new ArgumentException("Slot does not contain a single value");
            }
        }

        internal void SetIntegerValue(MdaDataSlot s, int value, Endianness endianness)
        {
            switch (s.LengthBytes)
            {
                // The cast keeps only the low 8 bits, so 256 is stored as 0 and -1 as 0xFF.
                case 1: MdaRawCollection[s.OffsetBytes] = (byte)value; break;
                case 2: SetInt16Value(s, (short)value, endianness); break;
                default: throw new ArgumentException("Slot does not contain a single value");
            }
        }

        internal short GetInt16Value(MdaDataSlot s, Endianness endianness)
        {
            // LengthInt16 is 1 only for a 2-byte slot; an odd or longer length fails here.
            if (s.LengthInt16 != 1)
            {
                throw new ArgumentException("Single-value requested from a multiple-value slot");
            }
            ThrowIfSlotOutOfRange(s);
            return GetInt16Aggregation(endianness)(Data[s.OffsetBytes], Data[s.OffsetBytes + 1]);
        }

        internal void SetInt16Value(MdaDataSlot s, short value, Endianness endianness)
        {
            if (s.LengthInt16 != 1)
            {
                throw new ArgumentException("Multiple-value destination specified for the single-value add method");
            }
            ThrowIfSlotOutOfRange(s);
            // Example: 0x1234 splits into 0x34 and 0x12; big-endian stores 0x12 then 0x34,
            // little-endian stores 0x34 then 0x12.
            var firstByte = (byte)(value & 0xff);
            var secondByte = (byte)(value >> 8);
            MdaRawCollection[s.OffsetBytes] = endianness == Endianness.BigEndian ? secondByte : firstByte;
            MdaRawCollection[s.OffsetBytes + 1] = endianness == Endianness.BigEndian ? firstByte : secondByte;
        }


        internal void SetBytes(MdaDataSlot s, ICollection<byte> bytesToSet)
        {
            // Bytes are written to MdaRawCollection in the collection's enumeration order,
            // starting at OffsetBytes.
            ThrowIfSlotOutOfRange(s, bytesToSet);
            var i = s.OffsetBytes;
            foreach (var v in bytesToSet)
            {
                MdaRawCollection[i] = v;
                i++;
            }
        }

        internal void SetBytesReversed(MdaDataSlot s, ICollection<byte> bytesToSet)
        {
            ThrowIfSlotOutOfRange(s, bytesToSet);
            // Starts at the second byte of the first word, and the step alternates back one and
            // forward three: with an OffsetBytes of 10, bytes land at 11, 10, 13, 12, so each pair
            // is swapped as in YieldSlotBytesReversed.
            var i = s.OffsetBytes + 1;
            foreach (var v in bytesToSet)
            {
                MdaRawCollection[i] = v;
                i = 3 + i - 4 * (i % 2);
            }
        }

        internal bool TrySetText(MdaDataSlot s, string text, Encoding encoding)
        {
            ThrowIfSlotOutOfRange(s);
            // Returns false without writing anything when the encoded text would not fit.
            if (encoding.GetByteCount(text) > s.LengthBytes)
            {
                return false;
            }
            // The buffer starts zero-filled, so shorter text is followed by zero bytes that
            // GetText treats as the end.
            var byteBuffer = new byte[s.LengthBytes];
            encoding.GetBytes(text, 0, text.Length, byteBuffer, 0);
            SetBytes(s, byteBuffer);
            return true;
        }

        internal void SetTruncateText(MdaDataSlot s, string text, Encoding encoding)
        {
            ThrowIfSlotOutOfRange(s);
            var byteBuffer = new byte[s.LengthBytes];
            // Text that fits is written whole, as in TrySetText; otherwise only a prefix is
            // written.
            if (encoding.GetByteCount(text) <= byteBuffer.Length)
            {
                encoding.GetBytes(text, 0, text.Length, byteBuffer, 0);
            }
            else
            {
                GetTruncatedStringBytes(text, byteBuffer, encoding);
            }
            SetBytes(s, byteBuffer);
        }

        private void GetTruncatedStringBytes(string text, byte[] byteBuffer, Encoding encoding)
        {
            var charBuffer = text.ToCharArray();
            var nChars = charBuffer.Length;
            // Drops one trailing character per pass until the encoded prefix fits, so the cut
            // falls between characters: ASCII "Johnson" into a 5-byte buffer becomes "Johns"; if
            // even one character cannot fit, it throws.
            while (encoding.GetByteCount(charBuffer, 0, nChars) > byteBuffer.Length)
            {
                nChars--;
                if (nChars == 0)
                {
                    throw new InvalidOperationException(string.Format("Could not truncate string {0} to length {1}", text, byteBuffer.Length));
                }
            }
            encoding.GetBytes(charBuffer, 0, nChars, byteBuffer, 0);
        }

        internal string GetText(MdaDataSlot s, Encoding encoding)
        {
            // Decodes the whole slot, then cuts at the first NUL: "AB" followed by two zero bytes
            // gives "AB", and a slot with no zero byte is returned whole.
            var yieldedBytes = YieldBytes(s).ToArray();
            var text = encoding.GetString(yieldedBytes, 0, yieldedBytes.Length);
            var indexOfNullTerminator = text.IndexOf('\0');
            return indexOfNullTerminator < 0 ? text : text.Substring(0, indexOfNullTerminator);
        }

        protected string GetTextIfSupported(MdaToken token)
        {
            MdaDataSlot s;
            // Returns null rather than throwing when the layout has no slot for the token.
            return mdaDataTypes.TryGetValue(token, out s) ? GetText(s, GetEncoding(token)) : null;
        }

        protected LayoutBasedMda(IList<byte> data, int programsCount) : base(data)
        {
            // Each lambda captures its token; mdaDataTypes is read only when the matching property
            // is first used.
            hearingThresholdLevels = new Lazy<MdaDictionary<int>>(() => InitialiseHearingDictionary(MdaToken.HTL));
            boneConductionLevels = new Lazy<MdaDictionary<int>>(() => InitialiseHearingDictionary(MdaToken.BCL));
            insituComfortLevels = new Lazy<MdaDictionary<int>>(() => InitialiseHearingDictionary(MdaToken.ICL));
            // programsCount sets the number of program keys, 1 through programsCount.
            programCodes = new Lazy<MdaDictionary<ProgramCode>>(() => InitialiseProgramDictionary(MdaToken.profile, programsCount));
            MdaDataSlot slot;
            // mdaDataTypes is an abstract member read during base construction, so a derived
            // layout must be able to return it before its own constructor body has run.
            if (mdaDataTypes.TryGetValue(MdaToken.RSLProgramNames, out slot))
            {
                rslProgramCodes = new Lazy<MdaDictionary<RSLProgramId>>(() => InitialiseRSLProgramDictionary(MdaToken.RSLProgramNames));
            }
        }

        private int? GetHearingLevel(MdaDataSlot slot)
        {
            var value = GetIntegerValue(slot, TypicalEndianness);
            // NoData is checked on the raw value first; a 1-byte slot is then read as signed, so
            // 0xF6 (246) becomes -10 before the clamp.
            return value == HearingLevelNoData ? null : (int?)hearingLevelRange.Clamp(slot.LengthBytes == 1 ? (sbyte)value : value);
        }

        private void SetHearingLevel(MdaDataSlot slot, int? value, int key)
        {
            // null is stored as HearingLevelNoData; in a 1-byte slot -10 is stored as its low byte
            // 0xF6, which the signed read above turns back into -10.
            SetIntegerValue(slot, value ?? HearingLevelNoData, TypicalEndianness);
        }

        private MdaDictionary<int> InitialiseHearingDictionary(MdaToken t)
        {
            // Each frequency in MdaFrequencies becomes a key; the dictionary is given
            // GetHearingLevel and SetHearingLevel to read and write through a slot.
            return new MdaDictionary<int>(mdaDataTypes[t], MdaFrequencies, GetHearingLevel, SetHearingLevel, true);
        }

        private ProgramCode? GetProgramCode(MdaDataSlot slot)
        {
            // Converts 1, 8, 9, back to their expected value from older MDA formats.
            ProgramCode RevertValue(int shortValue)
            {
                switch (shortValue)
                {
                    case 8:
                        return (ProgramCode)_8BitProgramCode.Streaming;
                    case 9:
                        return (ProgramCode)_8BitProgramCode.Theatre;
                    case 1:
                        return (ProgramCode)_8BitProgramCode.Custom;
                    default:
                        // Values with no matching ProgramCode member are still cast through
                        // unchanged.
                        return (ProgramCode)shortValue;
                }
            }
            // The ushort cast reads the stored word as unsigned, so 0xFFFF becomes 65535 rather
            // than -1.
            return RevertValue((ushort)GetInt16Value(slot, TypicalEndianness));
        }

        private void SetProgramCode(MdaDataSlot slot, ProgramCode value, int key)
        {
            // The enum value is written as a 16-bit word in TypicalEndianness.
            SetInt16Value(slot, (short)value, TypicalEndianness);
            // There is a relationship between the RSL Program ID, and the specific presets being used
            // We introduce a strong coupling here, as this goes against the wider philosophy of the MDA preset dictionary being dumb
            // However, a perfect decoupling here would lead us into a complicated dependency map of interfaces, and would be difficult to maintain
            if (RSLProgramCodes != null)
            {
                // The RSL entry for the same key is overwritten with the mapped value, e.g.
                // setting ProgramCode.Noise stores RSLProgramId.BackgroundNoise.
                RSLProgramCodes[key] = GetEquivalentRSLProgramCode(value);
            }
        }

        private MdaDictionary<ProgramCode> InitialiseProgramDictionary(MdaToken t, int programsCount)
        {
            // Program keys are 1-based: with a programsCount of 4 the keys are 1, 2, 3 and 4.
            return new MdaDictionary<ProgramCode>(mdaDataTypes[t], Enumerable.Range(1, programsCount).ToArray(), GetProgramCode, SetProgramCode);
        }

        internal static RSLProgramId GetEquivalentRSLProgramCode(ProgramCode programId)
        {
            // Maps each listed ProgramCode to its RSL counterpart; any other value, including ones
            // undefined in the enum, maps to Unknown.
            switch(programId)
            {
                case ProgramCode.Everyday:
                    return RSLProgramId.Everyday;
                case ProgramCode.Music:
                    return RSLProgramId.Music;
                case ProgramCode.Telephone:
                    return RSLProgramId.Telephone;
                case ProgramCode.Noise:
                    return RSLProgramId.BackgroundNoise;
                case ProgramCode.Telecoil:
                    return RSLProgramId.Telecoil;
                case ProgramCode.Party:
                    return RSLProgramId.Party;
                case ProgramCode.Wind:
                    return RSLProgramId.WindNoise;
                case ProgramCode.Custom:
                    return RSLProgramId.Custom;
                case ProgramCode.Theatre:
                    return RSLProgramId.Theatre;
                case ProgramCode.Quiet:
                    return RSLProgramId.Quiet;
                case ProgramCode.Streaming:
                    return RSLProgramId.Streaming;
                default:
                    return RSLProgramId.Unknown;
            }
        }

        public override IDictionary<int, int> HearingThresholdLevels
        {
            get => hearingThresholdLevels.Value;
            // The existing layout-backed dictionary is kept; the incoming values are handed to its
            // AssignAllValues.
            set => hearingThresholdLevels.Value.AssignAllValues(value);
        }

        public override IDictionary<int, int> BoneConductionLevels
        {
            get => boneConductionLevels.Value;
            set => boneConductionLevels.Value.AssignAllValues(value);
        }

        public override IDictionary<int, int> InsituComfortLevels
        {
            get => insituComfortLevels.Value;
            set => insituComfortLevels.Value.AssignAllValues(value);
        }

        /// <summary>
        /// Read-only here; entries are changed through the dictionary, which is built with
        /// SetProgramCode as its setter.
        /// </summary>
        public override IDictionary<int, ProgramCode> ProgramCodes => programCodes.Value;

        internal MdaDictionary<RSLProgramId> RSLProgramCodes => rslProgramCodes?.Value;

        private MdaDictionary<RSLProgramId> InitialiseRSLProgramDictionary(MdaToken t)
        {
            var sourceSlot = mdaDataTypes[t];
            // One key per byte of the slot, 1 through LengthBytes; each entry is a single byte
            // read and written at the OffsetBytes of the slot the dictionary passes in.
            return new MdaDictionary<RSLProgramId>(sourceSlot, Enumerable.Range(1, sourceSlot.LengthBytes).ToArray(),
                // Get delegate
                slot => (RSLProgramId)MdaRawCollection[slot.OffsetBytes],
                // Set delegate
                (slot, value, key) => MdaRawCollection[slot.OffsetBytes] = (byte)value);
        }

        public override int LoudnessBalancingCount
        {
            // The counter may be a 1-byte or 2-byte slot, as GetIntegerValue allows.
            get { return GetIntegerValue(mdaDataTypes[MdaToken.loudnessBalancingCounter], TypicalEndianness); }
            set { SetIntegerValue(mdaDataTypes[MdaToken.loudnessBalancingCounter], value, TypicalEndianness); }
        }

        public override ZenvarelModelCode Model
        {
            get
            {
                var rawModelId = GetIntegerValue(mdaDataTypes[MdaToken.modelID], TypicalEndianness);
                // A raw ID that is not a defined ZenvarelModelCode member reads as Unknown instead
                // of an arbitrary enum value.
                return Enum.IsDefined(typeof(ZenvarelModelCode), rawModelId) ? (ZenvarelModelCode)rawModelId : ZenvarelModelCode.Unknown;
            }
            set
            {
                // The short cast keeps the low 16 bits of the enum value.
                SetIntegerValue(mdaDataTypes[MdaToken.modelID], (short)value, TypicalEndianness);
            }
        }

        public override Tube Tube
        {
            get
            {
                // Wraps the raw tube ID; the setter stores value.TubeId back into the same slot.
                return new Tube(GetIntegerValue(mdaDataTypes[MdaToken.tubeType], TypicalEndianness));
            }
            set
            {
                SetIntegerValue(mdaDataTypes[MdaToken.tubeType], value.TubeId, TypicalEndianness);
            }
        }

        public override string Serial
        {
            get
            {
                return GetText(mdaDataTypes[MdaToken.serial], GetEncoding(MdaToken.serial));
            }
            set
            {
                // Text that is too long is truncated rather than rejected.
                SetTruncateText(mdaDataTypes[MdaToken.serial], value, GetEncoding(MdaToken.serial));
            }
        }

        public override int Side
        {
            get
            {
                return GetIntegerValue(mdaDataTypes[MdaToken.sideID], TypicalEndianness);
            }
            set
            {
                SetIntegerValue(mdaDataTypes[MdaToken.sideID], value, TypicalEndianness);
            }
        }

        public override string ClientName
        {
            get
            {
                // Leading and trailing whitespace is stripped after the NUL cut.
                return GetText(mdaDataTypes[MdaToken.clientName], GetEncoding(MdaToken.clientName)).Trim();
            }
            set
            {
                if (!TrySetText(mdaDataTypes[MdaToken.clientName], value, GetEncoding(MdaToken.clientName)))
                {
                    // The full name is replaced by GetNameWithInitial(value) only when it does not
                    // fit, and that result is truncated if it is still too long.
                    SetTruncateText(mdaDataTypes[MdaToken.clientName], GetNameWithInitial(value), GetEncoding(MdaToken.clientName));
                }
            }
        }

        public override string UserGivenName
        {
            // Returns null when the layout lacks the slot, while the setter throws
            // NotSupportedException in that case.
            get { return GetTextIfSupported(MdaToken.UserGivenName); }
            set
            {
                MdaDataSlot slot;
                if (mdaDataTypes.TryGetValue(MdaToken.UserGivenName, out slot))
                {
                    SetTruncateText(slot, value, GetEncoding(MdaToken.UserGivenName));
                    return;
                }
                throw new NotSupportedException("Property is not supported for this MDA");
            }
        }

        public override string ManufacturerName
        {
            // Same optional-slot pattern as UserGivenName.
            get { return GetTextIfSupported(MdaToken.ManufacturerName); }
            set
            {
                MdaDataSlot slot;
                if (mdaDataTypes.TryGetValue(MdaToken.ManufacturerName, out slot))
                {
                    SetTruncateText(slot, value, GetEncoding(MdaToken.ManufacturerName));
                    return;
                }
                throw new NotSupportedException("Property is not supported for this MDA");
            }
        }

        public override string ModelName
        {
            // Same optional-slot pattern as UserGivenName.
            get { return GetTextIfSupported(MdaToken.ModelName); }
            set
            {
                MdaDataSlot slot;
                if (mdaDataTypes.TryGetValue(MdaToken.ModelName, out slot))
                {
                    SetTruncateText(slot, value, GetEncoding(MdaToken.ModelName));
                    return;
                }
                throw new NotSupportedException("Property is not supported for this MDA");
            }
        }

        public override bool WillClientNameFit(string clientName)
        {
            // Same byte-count test that TrySetText uses, so true means ClientName stores the name
            // without GetNameWithInitial or truncation.
            return GetEncoding(MdaToken.clientName).GetByteCount(clientName) <= mdaDataTypes[MdaToken.clientName].LengthBytes;
        }

        // We want to retain state for this structure, as there are some settings that are implicitly known to Eulear that would otherwise be reverse-engineered from the model
        // This is because the original MDA data format we know very little about, and in fact, even with recent updates, Eulear still knows more than the PC software.
        // The alternative to this is to fully duplicate all functionality relating to this structure, which seems like overkill for this version of Eulear.
        protected SpeechPerceptionTest CachedSptInstance { get; set; }

        public override SpeechPerceptionTest SpeechPerceptionTest
        {
            // A cached instance wins; otherwise the slot is parsed afresh on every read, and the
            // getter caches nothing.
            get => CachedSptInstance ?? SpeechPerceptionTest.FromBytes(YieldBytes(mdaDataTypes[MdaToken.SPT]).ToArray());
            set
            {
                CachedSptInstance = value;
                var sptSlot = mdaDataTypes[MdaToken.SPT];
                // null clears the cache and zero-fills the slot; a non-null value must produce
                // exactly LengthBytes bytes, or SetBytes throws.
                var bytesToSet = CachedSptInstance?.ToBytes() ?? new byte[sptSlot.LengthBytes];
                SetBytes(sptSlot, bytesToSet);
            }
        }
    }
}
