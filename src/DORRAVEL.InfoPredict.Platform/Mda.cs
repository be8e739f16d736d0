/*
 * Wraps a non-empty MDA byte buffer and exposes its fields through abstract properties that each
 * format subclass implements. Static factories build an instance either from raw bytes, trying
 * each known format parser in turn, or from stored default bytes looked up by model code and then
 * passed to the same parser chain. Overwrite rewrites the buffer in place without changing its
 * length. The name helpers screen out placeholder client names and shorten a first name to its
 * initial.
 */
using DORRAVEL.Models;
using DORRAVEL.Models.Audiology;
using DORRAVEL.Models.Device;
using DORRAVEL.Models.Fitting;
using DORRAVEL.InfoPredict.Defaults;
using DORRAVEL.InfoPredict.Platform.MdaLayout;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace DORRAVEL.InfoPredict.Platform
{
    public abstract class Mda
    {
        public abstract string Serial { get; set; }

        public abstract string ClientName { get; set; }

        public abstract SpeechPerceptionTest SpeechPerceptionTest { get; set; }

        public abstract IDictionary<int, int> HearingThresholdLevels { get; set; }

        public abstract IDictionary<int, int> BoneConductionLevels { get; set; }

        public abstract IDictionary<int, int> InsituComfortLevels { get; set; }

        public abstract int LoudnessBalancingCount { get; set; }

        public abstract int Side { get; set; }

        public abstract ZenvarelModelCode Model { get; set; }

        public abstract Tube Tube { get; set; }

        public abstract IDictionary<int, ProgramCode> ProgramCodes { get; }

        public abstract string UserGivenName { get; set; }

        public abstract string ModelName { get; set; }

        /// <summary>
        /// The name of the manufacturer, specifically as expected by the fitting software.
        /// </summary>
        public abstract string ManufacturerName { get; set; }

        public abstract bool WillClientNameFit(string clientName);

        /// <summary>
        /// The parsers are tried in a fixed order, and the first TryGetMDA that accepts the bytes
        /// decides the type returned. Bytes that no parser accepts raise InvalidOperationException.
        /// </summary>
        public static Mda FromBytes(IList<byte> mdaData)
        {
            if (DorravelMda.TryGetMDA(mdaData, out DorravelMda dorravelMda))
            {
                return dorravelMda;
            }

            if (EzairoHLTMDA.TryGetMDA(mdaData, out EzairoHLTMDA zenvarelMda))
            {
                return zenvarelMda;
            }

            if (WolverineHLTMDA.TryGetMDA(mdaData, out WolverineHLTMDA zenvarelWlvMda))
            {
                return zenvarelWlvMda;
            }

            throw new InvalidOperationException("Invalid MDA Bytes");
        }

        /// <summary>
        /// Gets the default MDA
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        /// <exception cref="InvalidOperationException">The model does not have an appropriate mapping to produce bytes.</exception>
        public static Mda GetDefault(Model model)
        {
            // ZENVAREL models must carry a ZENVAREL code, and DORRAVEL models are looked up by
            // their DORRAVEL code. Any other manufacturer raises InvalidOperationException.
            if (model.Manufacturer == Manufacturer.ZENVAREL)
            {
                if (model.ZenvarelCode.HasValue)
                {
                    return GetDefault(model.ZenvarelCode.Value);
                }
                else
                {
                    throw new InvalidOperationException($"Model {model.DebugName} is manufactured by ZENVAREL, but does not have a defined ZENVAREL model code");
                }
            }

            if (model.Manufacturer == Manufacturer.DORRAVEL)
            {
                return GetDefault(model.DorravelCode.Value);
            }

            throw new InvalidOperationException($"Could not find a default MDA for the model {model.DebugName}");
        }

        public static Mda GetDefault(ZenvarelModelCode zenvarelModel)
        {
            // The lookup key is the enum's integer value. Each stored entry is a string parsed
            // with byte.Parse, so "255" becomes 255. An empty result raises ArgumentException
            // before any parsing happens.
            var bytes = ManifestFileDefaults.GetDefaultMda((int)zenvarelModel);
            if (!bytes.Any())
            {
                throw new ArgumentException($"Could not find the default MDA for {zenvarelModel}");
            }

            return FromBytes(bytes.Select(byte.Parse).ToList());
        }

        public static Mda GetDefault(DorravelModelCode dorravelModel)
        {
            // Unlike the ZENVAREL overload, this key is the enum member's name rather than its
            // number.
            var bytes = ManifestFileDefaults.GetDefaultMda(dorravelModel.ToString());
            if (!bytes.Any())
            {
                throw new ArgumentException($"Could not find the default MDA for {dorravelModel}");
            }

            return FromBytes(bytes.Select(byte.Parse).ToList());
        }


        public Mda(IList<byte> data)
        {
            if (data == null)
                throw new ArgumentNullException();

            if (!data.Any())
                throw new ArgumentException("The source data for the MDA must not be empty");

            MdaRawCollection = data;
            // Data is a cast of the same list object, so changes made through Overwrite show
            // through Data. A list that does not also implement IReadOnlyList<byte> fails this
            // cast.
            Data = (IReadOnlyList<byte>)data;
        }

        protected IList<byte> MdaRawCollection { get; }

        /// <summary>
        /// Grants read-only access to the MDA data the object holds
        /// </summary>
        public IReadOnlyList<byte> Data { get; }

        public void Overwrite(IEnumerable<byte> newData)
        {
            // Length is fixed by the existing buffer. Missing input bytes are filled with zero and
            // surplus input is ignored. For a 4-byte buffer, input {1, 2} gives {1, 2, 0, 0}.
            var dataEnumerator = newData.GetEnumerator();
            for (var i = 0; i < MdaRawCollection.Count; i++)
            {
                MdaRawCollection[i] = dataEnumerator.MoveNext() ? dataEnumerator.Current : (byte)0x00;
            }
        }


        public static bool IsRealName(string clientName)
        {
            if (string.IsNullOrEmpty(clientName))
            {
                return false;
            }

            // Exact matches ignore case. The later patterns match whole words only, so "Client 7"
            // and "Testy Example" are rejected, while "Demonstration" and "Contestant" pass
            // because no word boundary surrounds the keyword.
            if (clientName.Equals("D Demo", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            if (clientName.Equals("QA", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            if (Regex.IsMatch(clientName, @"\bclient\b", RegexOptions.IgnoreCase))
            {
                return false;
            }

            if (Regex.IsMatch(clientName, @"\btesty?\b", RegexOptions.IgnoreCase))
            {
                return false;
            }

            if (Regex.IsMatch(clientName, @"\bdemo\b", RegexOptions.IgnoreCase))
            {
                return false;
            }

            return true;
        }
        public bool IsRealClientName => IsRealName(ClientName);

        protected internal static string GetNameWithInitial(string fullName)
        {
            // Keeps the first non-space character of the first word, then a space and everything
            // after the first whitespace, so "Abc Def Ghi" becomes "A Def Ghi". A name with no
            // whitespace does not match and is returned unchanged.
            return Regex.Replace(fullName, @"^\s*(\S)\S*\s(.*)$", "$1 $2");
        }
    }
}
