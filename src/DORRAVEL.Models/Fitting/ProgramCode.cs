namespace DORRAVEL.Models.Fitting
{
	/// <summary>
	/// The purpose of a hearing-aid program. No code holds 1, 8 or 9: an older MDA wrote Custom, Streaming and
	/// Theatre under those values.
	/// </summary>
	public enum ProgramCode
	{
		Everyday = 0,
		RHA = 0x10,
		LOUD,
		QUIET,
		WNR,
		Automatic,
		Moderate,
		Advanced,
		MedArtPreBc11,
		Dispense,
		QuickSet,
		QuickSetFront,
		Osse,
		Music,
		Noise,
		NoiseReduction,
		NoiseToTalk,
		Party,
		Phone,
		Telephone,
		Telecoil,
		Quiet,
		Quieting,
		Quieting_Near,
		Small_Room,
		Video_Theatre,
		Study,
		Wind,
		XShape,
		StreamingAudio,
		StreamingPhone,
		StreamingTv,
		MemoryProgram1,
		MemoryProgram2,
		UserProgram,
		Custom = 0x101,
		Streaming = 0x108,
		Theatre = 0x109,
	}
}
