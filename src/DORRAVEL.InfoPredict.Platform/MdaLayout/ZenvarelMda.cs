/*
 * Abstract base for Zenvarel-layout memory blocks, read as big-endian 16-bit words through
 * LayoutBasedMda. The constructor compares the HTL, BCL and ICL bytes with a stored per-model
 * pattern and clears the three level collections on an exact match. SpeechPerceptionTest is read
 * and written byte-reversed and cached in CachedSptInstance. Serial is stored left-padded with
 * spaces and trimmed when read.
 */
using DORRAVEL.Models.Audiology;
using DORRAVEL.Models.Device;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORRAVEL.InfoPredict.Platform.MdaLayout
{
    internal abstract class ZenvarelMda : LayoutBasedMda
    {
        /// <summary>
        /// Each array is 60 bytes long, the size of the three 10-word 16-bit slots HTL, BCL and
        /// ICL, so it can be compared with their union in one pass. Models with no entry skip the
        /// check.
        /// </summary>
        private static readonly IReadOnlyDictionary<ZenvarelModelCode, byte[]> BadHtlData = new Dictionary<ZenvarelModelCode, byte[]>
        {
            { ZenvarelModelCode.Sonacom2s_MvA, new byte[] { 0, 20, 0, 20, 0, 20, 0, 20, 0, 25, 0, 35, 0, 40, 0, 45, 0, 45, 0, 30, 0, 255, 0, 255, 0, 255, 0, 255, 0, 255, 0, 255, 0, 255, 0, 255, 0, 255, 0, 255, 0, 67, 0, 75, 0, 71, 0, 69, 0, 70, 0, 84, 0, 83, 0, 85, 0, 85, 0, 76 } },
            { ZenvarelModelCode.SonacomSmo, new byte[] { 0, 20, 0, 20, 0, 20, 0, 20, 0, 25, 0, 35, 0, 40, 0, 45, 0, 45, 0, 30, 0, 255, 0, 255, 0, 255, 0, 255, 0, 255, 0, 255, 0, 255, 0, 255, 0, 255, 0, 255, 0, 67, 0, 75, 0, 71, 0, 69, 0, 70, 0, 84, 0, 83, 0, 85, 0, 85, 0, 76 } },
            { ZenvarelModelCode.Ezairo2NAA1, new byte[] { 0, 60, 0, 60, 0, 60, 0, 60, 0, 65, 0, 65, 0, 70, 0, 75, 0, 75, 0, 75, 0, 60, 0, 60, 0, 60, 0, 60, 0, 65, 0, 65, 0, 70, 0, 75, 0, 75, 0, 75, 0, 78, 0, 86, 0, 92, 0, 88, 0, 89, 0, 90, 0, 92, 0, 94, 0, 95, 0, 89 } }
        };

        internal static readonly IReadOnlyDictionary<MdaToken, MdaDataSlot> MdaDataTypes = new Dictionary<MdaToken, MdaDataSlot>
        {
            {MdaToken.clientNumber, MdaDataSlot.For16BitWord(0, 1)},
            {MdaToken.clientName, MdaDataSlot.For16BitWord(1, 16)},
            {MdaToken.serial, MdaDataSlot.For16BitWord(17, 9)},
            {MdaToken.manDate, MdaDataSlot.For16BitWord(26, 6)},
            {MdaToken.sideID, MdaDataSlot.For16BitWord(32, 1)},
            {MdaToken.orderType, MdaDataSlot.For16BitWord(33, 1)},
            {MdaToken.modelID, MdaDataSlot.For16BitWord(34, 1)},
            {MdaToken.hAStyle, MdaDataSlot.For16BitWord(35, 1)},
            {MdaToken.micType, MdaDataSlot.For16BitWord(36, 1)},
            {MdaToken.vcType, MdaDataSlot.For16BitWord(37, 1)},
            {MdaToken.ventSize, MdaDataSlot.For16BitWord(38, 1)},
            {MdaToken.tCoil, MdaDataSlot.For16BitWord(39, 1)},
            {MdaToken.dM, MdaDataSlot.For16BitWord(40, 1)},
            {MdaToken.ventType, MdaDataSlot.For16BitWord(41, 1)},
            {MdaToken.sAVPlugSize, MdaDataSlot.For16BitWord(42, 1)},
            {MdaToken.tubeType, MdaDataSlot.For16BitWord(43, 1)},
            {MdaToken.discrim, MdaDataSlot.For16BitWord(44, 1)},
            {MdaToken.fitType, MdaDataSlot.For16BitWord(45, 1)},
            {MdaToken.profile, MdaDataSlot.For16BitWord(46, 4)},
            {MdaToken.HTL, MdaDataSlot.For16BitWord(50, 10)},
            {MdaToken.BCL, MdaDataSlot.For16BitWord(60, 10)},
            {MdaToken.ICL, MdaDataSlot.For16BitWord(70, 10)},
            {MdaToken.numChannels, MdaDataSlot.For16BitWord(80, 1)},
            {MdaToken.userExperience, MdaDataSlot.For16BitWord(81, 1)},
            {MdaToken.RECD, MdaDataSlot.For16BitWord(82, 10)},
            {MdaToken.loudnessBalancingCounter, MdaDataSlot.For16BitWord(92, 1)},
            {MdaToken.ENRpresets, MdaDataSlot.For16BitWord(93, 1)},
            {MdaToken.LowBattInterval, MdaDataSlot.For16BitWord(94, 1)},
            {MdaToken.SPT, MdaDataSlot.For16BitWord(113, 15)},
            {MdaToken.SptExpansionPlaceholder, MdaDataSlot.For16BitWord(128, 1) }
        };

        protected ZenvarelMda(IList<byte> bytes)
            : base(bytes, 4)
        {
            // Reads the static table and not the virtual mdaDataTypes, because a subclass override
            // would run before the subclass constructor has.
            var htlBclIclDataReadMda = MdaDataSlot.Union(MdaDataTypes[MdaToken.HTL], MdaDataTypes[MdaToken.BCL], MdaDataTypes[MdaToken.ICL]);
            byte[] htlBclIclDataReadBad;
            // SequenceEqual also requires equal length, so a shorter read never matches and the
            // levels are kept.
            if (BadHtlData.TryGetValue(Model, out htlBclIclDataReadBad) && YieldBytes(htlBclIclDataReadMda).SequenceEqual(htlBclIclDataReadBad))
            {
                HearingThresholdLevels.Clear();
                BoneConductionLevels.Clear();
                InsituComfortLevels.Clear();
            }
        }

        protected override Endianness TypicalEndianness { get { return Endianness.BigEndian; } }

        /// Purpose: To retrieve SPT
        public override SpeechPerceptionTest SpeechPerceptionTest
        {
            // The slot is parsed only on a read that finds it in range while the cache is still
            // null. Otherwise the cache is returned, and it stays null when the block is too short
            // for the slot. Bytes are reversed before parsing to match the setter's reversed
            // write.
            get
            {
                var sptMdaSlot = mdaDataTypes[MdaToken.SPT];
                if (IsInRange(sptMdaSlot) && CachedSptInstance == null)
                {
                    return CachedSptInstance = SpeechPerceptionTest.FromBytes(YieldBytesReversed(sptMdaSlot).ToArray());
                }
                return CachedSptInstance;
            }
            // The cache is replaced before the write, so a later get returns this instance without
            // parsing again. Setting null zero-fills the whole slot, and because the cache is then
            // null, the next get parses those zero bytes.
            set
            {
                CachedSptInstance = value;
                var sptMdaSlot = mdaDataTypes[MdaToken.SPT];
                if (CachedSptInstance != null)
                    SetBytesReversed(sptMdaSlot, CachedSptInstance.ToBytes());
                else
                    SetBytesReversed(sptMdaSlot, new byte[mdaDataTypes[MdaToken.SPT].LengthBytes]);
            }
        }

        public override string Serial
        {
            get
            {
                // Trim removes the space padding that the setter adds.
                return base.Serial.Trim();
            }
            set
            {
                var serialSlot = mdaDataTypes[MdaToken.serial];
                // Pads to LengthInt16 characters; with a length of 9, "123" becomes six spaces
                // followed by "123". Longer values pass through PadLeft unchanged, and a null
                // value throws here.
                var valueToWrite = value.PadLeft(serialSlot.LengthInt16.Value, ' ');
                SetTruncateText(mdaDataTypes[MdaToken.serial], valueToWrite, GetEncoding(MdaToken.serial));
            }
        }

        protected override IReadOnlyDictionary<MdaToken, MdaDataSlot> mdaDataTypes { get { return MdaDataTypes; } }
    }
}
