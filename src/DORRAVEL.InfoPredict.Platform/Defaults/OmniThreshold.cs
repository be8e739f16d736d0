namespace DORRAVEL.InfoPredict.Platform
{
	/// <summary>
	/// SpeechInQuiet is ordinal zero, so it is default(OmniThreshold).
	/// </summary>
	public enum OmniThreshold
	{
		SpeechInQuiet,
		AllRounder,
		SpeechInNoise,
	}
}
