/*
 * Reads device memory blocks in the Dorravel layout. TryGetMDA accepts a byte list only when its
 * first four bytes equal ExpectedMagicNumber. The resulting object overrides LayoutBasedMda
 * members to supply a fixed slot table, little-endian byte order and UTF-8 text for every token.
 */
using DORRAVEL.Models.Device;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DORRAVEL.InfoPredict.Platform.MdaLayout
{
    internal sealed class DorravelMda : LayoutBasedMda
    {
        /// <summary>
        /// Maps each token to its place in the block. The magic-number entry is two 16-bit words at
        /// position 0, which are the same four bytes that TryGetMDA compares.
        /// </summary>
        internal static readonly IReadOnlyDictionary<MdaToken, MdaDataSlot> MdaDataTypes = new Dictionary<MdaToken, MdaDataSlot>
        {
            {MdaToken.MagicNumber, MdaDataSlot.For16BitWord(0, 2)},
            {MdaToken.modelID, MdaDataSlot.For16BitWord(2, 1)},
            {MdaToken.tubeType, MdaDataSlot.For16BitWord(3, 1)},
            {MdaToken.sideID, MdaDataSlot.For8BitWord(8, 1)},
            {MdaToken.loudnessBalancingCounter, MdaDataSlot.For8BitWord(9, 1)},
            {MdaToken.clientName, MdaDataSlot.For16BitWord(5, 35)},
            {MdaToken.serial, MdaDataSlot.For16BitWord(40, 16)},
            {MdaToken.profile, MdaDataSlot.For16BitWord(56, 8)},
            {MdaToken.HTL, MdaDataSlot.For16BitWord(64, 10)},
            {MdaToken.BCL, MdaDataSlot.For16BitWord(74, 10)},
            {MdaToken.ICL, MdaDataSlot.For16BitWord(84, 10)},
            {MdaToken.SPT, MdaDataSlot.For16BitWord(94, 15)},
            {MdaToken.SptExpansionPlaceholder, MdaDataSlot.For16BitWord(109, 1) }
        };

        /// <summary>
        /// A list shorter than four bytes gives fewer elements from Take, so SequenceEqual fails
        /// and the method returns false with a null result instead of throwing. A null list makes
        /// Take throw ArgumentNullException.
        /// </summary>
        public static bool TryGetMDA(IList<byte> mdaData, out DorravelMda dorravelMDA)
        {
            if (mdaData.Take(4).SequenceEqual(ExpectedMagicNumber))
            {
                dorravelMDA = new DorravelMda(mdaData);
                return true;
            }

            dorravelMDA = null;
            return false;
        }

        public DorravelMda(IList<byte> data)
            : base(data, 8)
        {
        }

        protected override Endianness TypicalEndianness { get { return Endianness.LittleEndian; } }

        /// <summary>
        /// The token argument is ignored, so every text slot decodes the same way.
        /// </summary>
        protected override Encoding GetEncoding(MdaToken mdaToken)
        {
            return Encoding.UTF8;
        }

        public IEnumerable<short> MagicNumber { get { return YieldInt16Values(mdaDataTypes[MdaToken.MagicNumber], TypicalEndianness); } }
        /// <summary>
        /// A new array is built on each call, so no caller can change the value that later
        /// comparisons use.
        /// </summary>
        public static IEnumerable<byte> ExpectedMagicNumber { get { return new byte[] { 0xBA, 0x0B, 0xBA, 0x0B }; } }

        protected override IReadOnlyDictionary<MdaToken, MdaDataSlot> mdaDataTypes { get { return MdaDataTypes; } }
    }
}
