/*
 * Recognises an MDA block of at least 0x60 bytes as this layout and decodes its text with
 * big-endian UTF-16, while the parsing itself is left to the base class.
 */
using System.Collections.Generic;
using System.Text;

namespace DORRAVEL.InfoPredict.Platform.MdaLayout
{
    internal sealed class WolverineHLTMDA : ZenvarelMda
    {
        private const int MinimumLengthOfWolverineMDA = 0x60;

        /// <summary>
        /// Checks only the length; any list of 0x60 bytes or more is accepted and handed to the
        /// base constructor.
        /// </summary>
        public static bool TryGetMDA(IList<byte> mdaData, out WolverineHLTMDA? zenvarelMDA)
        {
            if (mdaData.Count >= MinimumLengthOfWolverineMDA)
            {
                zenvarelMDA = new WolverineHLTMDA(mdaData);
                return true;
            }
            else
            {
                zenvarelMDA = null;
                return false;
            }
        }

        public WolverineHLTMDA(IList<byte> bytes) : base(bytes)
        {
        }

        /// <summary>
        /// Ignores the token, so every token in this layout uses the same big-endian UTF-16
        /// encoding.
        /// </summary>
        protected override Encoding GetEncoding(MdaToken token)
        {
            return Encoding.BigEndianUnicode;
        }
    }
}
