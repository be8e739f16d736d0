/*
 * Declares contracts for modules whose property defaults depend on a program code and, in the
 * generic form, on a value-type preset, with support checks and a way to estimate which preset
 * best matches the current device data.
 */
using System.Collections.Generic;
using DORRAVEL.Models.Fitting;
using EulearApi = DynamicHearing.Eulear.EulearApi;

namespace DORRAVEL.InfoPredict.Defaults
{
	public interface IProgramModule
	{
		IEnumerable<KeyValuePair<string, string>> GetDefaults(ProgramCode program);
	}

	public interface IProgramModule<TPreset>
		: IProgramModule where TPreset : struct
	{
		bool IsModuleSupported { get; }
		bool IsPresetSupported(TPreset preset);
		IEnumerable<KeyValuePair<string, string>> GetDefaults(ProgramCode program, TPreset preset);
		TPreset CurrentClosestPreset(EulearApi.PropertyItems.PropertyGroup dataRoot, ProgramCode progCode);
	}
}
