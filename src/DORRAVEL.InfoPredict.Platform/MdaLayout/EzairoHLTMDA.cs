/*
 * Extends the Zenvarel layout with four 8-bit-word slots and accepts a block on its length alone.
 * mdaDataTypes merges the inherited table with EzairoMdaDataTypes once per instance. GetEncoding
 * decodes the three name slots with a 24-bit-word UTF-8 encoding and every other token as
 * big-endian UTF-16.
 */
using DORRAVEL.Models.Device;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DORRAVEL.InfoPredict.Platform.MdaLayout
{
    internal sealed class EzairoHLTMDA : ZenvarelMda
    {
        /// <summary>
        /// 361 equals 353 + 8, the start plus length given for RSLProgramNames, which is the
        /// farthest slot in EzairoMdaDataTypes.
        /// </summary>
        internal const int MinLengthForEzairoMDA = 361;

        private static readonly Utf8In24BitWordEncoding zenvarelMfiPropertyEncoding = new Utf8In24BitWordEncoding();

        internal static readonly IReadOnlyDictionary<MdaToken, MdaDataSlot> EzairoMdaDataTypes = new Dictionary<MdaToken, MdaDataSlot>()
        {
            {MdaToken.UserGivenName, MdaDataSlot.For8BitWord(264, 24)},
            {MdaToken.ModelName, MdaDataSlot.For8BitWord(288, 24)},
            {MdaToken.ManufacturerName, MdaDataSlot.For8BitWord(312, 24)},
            {MdaToken.RSLProgramNames, MdaDataSlot.For8BitWord(353, 8)}
        };

        private IReadOnlyDictionary<MdaToken, MdaDataSlot> _mdaDataTypes;

        /// <summary>
        /// Unlike DorravelMda, no content is checked, so any list of at least 361 bytes is
        /// accepted.
        /// </summary>
        public static bool TryGetMDA(IList<byte> mdaData, out EzairoHLTMDA zenvarelMDA)
        {
            if (mdaData.Count >= MinLengthForEzairoMDA)
            {
                zenvarelMDA = new EzairoHLTMDA(mdaData);
                return true;
            }

            zenvarelMDA = null;
            return false;
        }

        public EzairoHLTMDA(IList<byte> bytes)
            : base(bytes)
        {
        }

        /// <summary>
        /// RSLProgramNames is not in the switch, so it falls through to BigEndianUnicode along with
        /// every inherited token.
        /// </summary>
        protected override Encoding GetEncoding(MdaToken token)
        {
            switch (token)
            {
                case MdaToken.UserGivenName:
                case MdaToken.ModelName:
                case MdaToken.ManufacturerName:
                    return zenvarelMfiPropertyEncoding;
            }

            return Encoding.BigEndianUnicode;
        }

        /// <summary>
        /// The merged table is built on first access and cached in _mdaDataTypes. ToDictionary
        /// throws on a repeated key, but the two tables shown share none.
        /// </summary>
        protected override IReadOnlyDictionary<MdaToken, MdaDataSlot> mdaDataTypes { get { return _mdaDataTypes ?? (_mdaDataTypes = base.mdaDataTypes.Concat(EzairoMdaDataTypes).ToDictionary(arg => arg.Key, arg => arg.Value)); } }
    }
}
