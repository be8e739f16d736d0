/*
 * Reads property defaults from text resources embedded in this assembly, one "name: value" pair
 * per line, with anything after '#' ignored. Parsed lists are kept in a shared cache keyed by
 * resource name. The same line reader also serves the MDA model files and a wildcard ignore list,
 * which IsQualifiedIdentifierIgnored checks identifiers against.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

using PropertyDefault = System.Collections.Generic.KeyValuePair<string, string>;

namespace DORRAVEL.InfoPredict.Defaults
{
	internal static class ManifestFileDefaults
	{
		/// <summary>
		/// Pairs are yielded as they are parsed, and the cache is filled only after the last one,
		/// so a caller that stops early leaves the file to be parsed again on the next call.
		/// </summary>
		internal static IEnumerable<PropertyDefault> GetPropertiesFromFile(string fileName)
		{
			if (fileCache.TryGetValue(fileName, out var kvpList))
			{
				foreach(var kvp in kvpList)
				{
					yield return kvp;
				}
			}
			else
			{
				var cacheList = new List<PropertyDefault>();
				foreach (var kvp in GetUncommentedStringsFromFile(fileName).Select(uncommentedPart => {
					var splitDef = uncommentedPart.Split(':');
					// A line with no colon or with several colons throws, quoting at most its
					// first 20 characters.
					if (splitDef.Length != 2)
						throw new InvalidOperationException($"Malformed line \"{uncommentedPart.Substring(0, Math.Min(20, uncommentedPart.Length))}\" in Eulear defaults file {fileName}");
					return new PropertyDefault(splitDef[0].Trim(), splitDef[1].Trim());
				}))
				{
					yield return kvp;
					cacheList.Add(kvp);
				}

				lock(fileCache)
				{
					fileCache[fileName] = cacheList;
				}
			}
		}

		private static readonly Regex UncommentedPortion = new Regex(@"^([^#]*)(?:#.*)?$");

		private static readonly Assembly ParentAssembly = typeof(EulearDefaults).GetTypeInfo().Assembly;

		private static ConcurrentDictionary<string, IEnumerable<PropertyDefault>> fileCache = new ConcurrentDictionary<string, IEnumerable<PropertyDefault>>();

		private static IEnumerable<string> GetUncommentedStringsFromFile(string fileName)
		{
			// A missing resource yields no lines, so its defaults come out empty and that empty
			// list is cached.
			var resourceStream = ParentAssembly.GetManifestResourceStream(fileName);
			if (resourceStream == null)
			{
				yield break;
			}

			using(var resourceReader = new StreamReader(resourceStream))
			{
				while(!resourceReader.EndOfStream)
				{
					var line = resourceReader.ReadLine();
					var match = UncommentedPortion.Match(line);
					// The pattern always matches and keeps the text before the first '#', so a
					// line like "  # note" leaves only spaces and is skipped.
					var uncommentedPortion = match.Success ? match.Groups[1].Value : null;
					if (!string.IsNullOrWhiteSpace(uncommentedPortion))
					{
						yield return uncommentedPortion;
					}
				}
			}
			resourceStream.Dispose();
		}

		private const string RootResourcePath = "DORRAVEL.InfoPredict.Platform.Defaults.Data";

		/// <summary>
		/// Loaded once when the class is first used, with each pattern trimmed.
		/// </summary>
		private static IEnumerable<string> IgnoreProperties { get; } = GetUncommentedStringsFromFile($"{RootResourcePath}.Ignore.Global.txt").Select(p => p.Trim()).ToList();

		internal static IEnumerable<string> GetDefaultMda(int mdaNumber) =>
			GetUncommentedStringsFromFile($"{RootResourcePath}.Mda.model{mdaNumber}.txt");
		internal static IEnumerable<string> GetDefaultMda(string mdaName) =>
			GetUncommentedStringsFromFile($"{RootResourcePath}.Mda.model_{mdaName}.txt");
		internal static string GetFile<TInternalSupportInfo>(TInternalSupportInfo feature)
		{
			return $"{RootResourcePath}.{typeof(TInternalSupportInfo).Name}.{feature}.txt";
		}
		public static bool IsQualifiedIdentifierIgnored(string qualifiedIdentifier)
			=> IgnoreProperties.Any(p => DoesStringMatchWildcardPattern(qualifiedIdentifier, p));
		internal static bool DoesStringMatchWildcardPattern(string input, string pattern)
		{
			if (string.IsNullOrEmpty(pattern))
			{
				throw new ArgumentException("Pattern must not be null or empty");
			}

			// Pieces between '*' must appear in order: "A.*.Gain" against "A.x.Gain" matches the
			// prefix "A.", finds ".Gain" at index 3, then checks that the input ends with ".Gain";
			// with no '*' the whole input must equal the pattern.
			var split = pattern.Split('*');
			if (!input.StartsWith(split[0]))
			{
				return false;
			}
			var offset = split[0].Length;
			foreach (var s in split.Skip(1))
			{
				var nextIndex = input.IndexOf(s, offset);
				if (nextIndex >= 0)
				{
					offset = nextIndex + s.Length;
				}
				else
				{
					return false;
				}
			}
			return split.Length == 1 ? offset == input.Length : input.EndsWith(split[split.Length - 1]);
		}
	}
}
