/*
 * AFS and DFBC feedback-reduction support entries, numbered 0 to 15 in declaration order, so
 * inserting one shifts every later value.
 */
namespace DORRAVEL.InfoPredict.Platform.Modules
{
	internal enum FeedbackReductionSupport
	{
		AfsEzairoCommon,
		AfsEzairo64Bin,
		AfsEzairo128Bin,
		AfsSymphony,
		AfsVoyageur,
		AfsEnabled,
		AfsDisabled,
		DfbcEnabled,
		DfbcDisabled,
		DfbcAdaptationExponent,
		DfbcFastStrong,
		DfbcFastWeak,
		DfbcSlowStrong,
		DfbcSlowWeak,
		DfbcFast,
		DfbcSlow,
	}
}
