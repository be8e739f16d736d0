using DORRAVEL.Models.Fitting;

namespace DORRAVEL.InfoPredict.Platform.MdaLayout
{
	/// <summary>
	/// The program codes that an older MDA wrote as 1, 8 and 9.
	/// </summary>
	internal enum _8BitProgramCode
	{
		Custom = (int)ProgramCode.Custom,
		Streaming = (int)ProgramCode.Streaming,
		Theatre = (int)ProgramCode.Theatre,
	}
}
