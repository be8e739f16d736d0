/*
 * Describes one field of an MDA byte image as a byte offset and length, built from either 8-bit or
 * 16-bit word units. LayoutBasedMda uses these slots to bound its reads and writes, and Union
 * merges several slots into the smallest span that covers them all.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORRAVEL.InfoPredict.Platform.MdaLayout
{
    /*
     * Perhaps this should have been a class, but we can now seal it and use of a struct here gives a
     * little more type safety.
     */
    [System.Diagnostics.DebuggerDisplay("Offset: {OffsetBytes} LengthBytes: {LengthBytes}")]
    internal struct MdaDataSlot
    {
        /// <summary>
        /// Offset and length are already in bytes.
        /// </summary>
        public static MdaDataSlot For8BitWord(int offset, int length = 1)
        {
            return new MdaDataSlot(offset, length);
        }

        public static MdaDataSlot For16BitWord(int offset, int length = 1)
        {
            // Word units are doubled into bytes: offset 3, length 2 gives OffsetBytes 6 and
            // LengthBytes 4.
            return new MdaDataSlot(offset * 2, length * 2);
        }

        private MdaDataSlot(int offsetBytes, int lengthBytes)
        {
            // Negative offsets or lengths are rejected; zero is allowed.
            if (offsetBytes < 0)
            {
                throw new ArgumentOutOfRangeException("offsetBytes");
            }
            if (lengthBytes < 0)
            {
                throw new ArgumentOutOfRangeException("lengthBytes");
            }
            OffsetBytes = offsetBytes;
            LengthBytes = lengthBytes;
        }

        public int OffsetBytes { get; }
        public int LengthBytes { get; }

        private static int? NullIfNotEven(int numerator, int denominator)
        {
            // null when the byte value is odd, so a slot at byte offset 5 has no OffsetInt16.
            return numerator % denominator != 0 ? (int?)null : numerator / denominator;
        }

        public override string ToString()
        {
            return string.Format("Offset: {0} LengthBytes: {1}", OffsetBytes, LengthBytes);
        }

        public int? OffsetInt16 => NullIfNotEven(OffsetBytes, 2);
        public int? LengthInt16 => NullIfNotEven(LengthBytes, 2);

        public static MdaDataSlot Union(MdaDataSlot s1, MdaDataSlot s2)
        {
            // The result also covers any gap: slots (2, 2) and (8, 4) join into offset 2, length
            // 10.
            var l = Math.Min(s1.OffsetBytes, s2.OffsetBytes);
            var u = Math.Max(s1.OffsetBytes + s1.LengthBytes, s2.OffsetBytes + s2.LengthBytes);
            return MdaDataSlot.For8BitWord(l, (u - l));
        }

        public static MdaDataSlot Union(IEnumerable<MdaDataSlot> slots)
        {
            // Folds pairwise; an empty sequence makes Aggregate throw InvalidOperationException.
            return slots.Aggregate(Union);
        }

        public static MdaDataSlot Union(params MdaDataSlot[] slots)
        {
            return slots.Aggregate(Union);
        }
    }
}
