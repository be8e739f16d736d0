/*
 * Declares module contracts that supply default name/value property pairs, either fixed or for a
 * chosen preset, and report which presets apply.
 */
using System.Collections.Generic;

namespace DORRAVEL.InfoPredict.Defaults
{
	public interface IGlobalModule
	{
		IEnumerable<KeyValuePair<string, string>> Defaults { get; }
	}

	public interface IGlobalModule<TPreset>
		: IGlobalModule
	{
		IEnumerable<KeyValuePair<string, string>> GetDefaults(TPreset preset);
		IEnumerable<TPreset> SupportedPresets { get; }
	}
}
