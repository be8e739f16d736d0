/*
 * Encodes text as UTF-8 packed into 24-bit words by zero-padding the UTF-8 bytes to a multiple of
 * three and then swapping the first and third byte of each three-byte word. Decoding reverses the
 * swap on a copy of the input and drops the padding by counting leading zero bytes in the stored
 * form of the last word. Byte counts are the inner UTF-8 counts rounded up to a whole word.
 */
using System;
using System.Text;

namespace DORRAVEL.InfoPredict.Platform.MdaLayout
{
    internal class Utf8In24BitWordEncoding : Encoding
    {
        private const int wordByteCount = 3;
        private readonly Encoding innerEncoding = Encoding.UTF8;

        /// <summary>
        /// Rounds up to a multiple of three: 7 gives leftover 1 and returns 9, while 6 is returned
        /// unchanged.
        /// </summary>
        private static int PadToWordBoundary(int rawUtf8ByteCount)
        {
            int leftover = rawUtf8ByteCount % wordByteCount;
            return (leftover != 0) ? (rawUtf8ByteCount + wordByteCount - leftover): rawUtf8ByteCount;
        }

        public override int GetByteCount(char[] chars, int index, int count)
        {
            int utf8Count = innerEncoding.GetByteCount(chars, index, count);
            return PadToWordBoundary(utf8Count);
        }

        public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
        {
            //Normal UTF-8 will go in the first portion of array
            int size = innerEncoding.GetBytes(chars, charIndex, charCount, bytes, byteIndex);
            int paddedSize = PadToWordBoundary(size);

            // The inner UTF-8 write has already happened; this confirms there is also room for the
            // padding bytes.
            if (paddedSize > bytes.Length - byteIndex)
            {
                throw new InvalidOperationException("Insufficient array capacity for 24-bit words");
            }

            //Zero the additional bytes at the end
            for (int i = byteIndex + size; i < byteIndex + paddedSize; ++i)
            {
                bytes[i] = 0;
            }
            //Then zip through the data from left to right and move the high bytes to correct places
            for (int wordStart = byteIndex + wordByteCount - 1; wordStart < byteIndex + paddedSize; wordStart += wordByteCount)
            {
                var temp = bytes[wordStart];
                bytes[wordStart] = bytes[wordStart - 2];
                bytes[wordStart - 2] = temp;
            }

            return paddedSize;
        }

        /// <summary>
        /// Looks at the last word of the range in stored order and returns the position of its
        /// first non-zero byte, which is the number of padding bytes; 00 00 41 gives 2, and an
        /// all-zero word gives 0, so nothing is trimmed.
        /// </summary>
        private static int GetEndTrimByteCount(byte[] bytes, int index, int count)
        {
            int postCount = bytes.Length - index - count;
            for (int i = 0; i < wordByteCount; i++)
            {
                if (bytes[bytes.Length - postCount - wordByteCount + i] != 0)
                {
                    return i;
                }
            }
            return 0;
        }

        public override char[] GetChars(byte[] bytes)
        {
            if (bytes == null)
            {
                throw new ArgumentNullException(nameof(bytes));
            }
            // Only whole words can be decoded, so any array whose length is not a multiple of
            // three is rejected.
            if (bytes.Length % wordByteCount != 0)
            {
                throw new ArgumentException("Input was not a whole number of 24-bit words");
            }

            if (bytes.Length == 0)
            {
                return Array.Empty<char>();
            }
            
            (var utf8, var size) = GetBytesUtf8(bytes, 0, bytes.Length);
            return innerEncoding.GetChars(utf8, 0, size);
        }

        public override int GetCharCount(byte[] bytes, int index, int count)
        {
            if (bytes == null)
            {
                throw new ArgumentNullException(nameof(bytes));
            }
            if (count % wordByteCount != 0)
            {
                throw new ArgumentException("Input was not a whole number of 24-bit words");
            }
            if (index + count > bytes.Length)
            {
                throw new ArgumentException("Requested byte range falls outside of the array");
            }

            if (count == 0)
            {
                return 0;
            }

            (var utf8, var size) = GetBytesUtf8(bytes, index, count);
            return innerEncoding.GetCharCount(utf8, 0, size);
        }

        public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
        {
            if (bytes == null)
            {
                throw new ArgumentNullException(nameof(bytes));
            }

            if (byteCount == 0)
            {
                return 0;
            }

            (var utf8, var size) = GetBytesUtf8(bytes, byteIndex, byteCount);
            return innerEncoding.GetChars(utf8, 0, size, chars, charIndex);
        }

        private static (byte[] utf8, int size) GetBytesUtf8(byte[] bytes24bit, int byteIndex, int byteCount)
        {
            int endTrimCount = GetEndTrimByteCount(bytes24bit, byteIndex, byteCount);

            // Swaps on a copy so the caller's array is left unchanged, then the trimmed size
            // excludes padding; 00 00 41 becomes 41 00 00 with size 1.
            byte[] utf8 = new byte[byteCount];
            Array.Copy(bytes24bit, byteIndex, utf8, 0, utf8.Length);
            
            for (int wordStart = wordByteCount - 1; wordStart < utf8.Length; wordStart += wordByteCount)
            {
                var temp = utf8[wordStart];
                utf8[wordStart] = utf8[wordStart - 2];
                utf8[wordStart - 2] = temp;
            }

            return (utf8, byteCount - endTrimCount);
        }

        public override int GetMaxByteCount(int charCount)
        {
            // Pads the UTF-8 worst case so a buffer of this size always has room for the final
            // word.
            return PadToWordBoundary(innerEncoding.GetMaxByteCount(charCount));
        }

        public override int GetMaxCharCount(int byteCount)
        {
            return innerEncoding.GetMaxCharCount(byteCount);
        }
    }
}
