/*
 * MCNS and MCE support entries share one enum, numbered from zero in declaration order. They cover
 * module, start bin, on/off, expansion ratios and thresholds.
 */
namespace DORRAVEL.InfoPredict.Platform.Modules
{
	internal enum McnsModuleSupport
	{
		McnsModule,
		McnsStartBin64Bin,
		McnsStartBin128Bin,
		McnsEnabled,
		McnsDisabled,
		McnsExpansionRatio0_4,
		McnsExpansionRatio0_5,
		McnsExpansionRatio0_6,
		McnsExpansionRatio0_7,
		McnsExpansionThresholdDefault,
		McnsExpansionThresholdMusic,
		McnsExpansionThresholdTheatre,
		McnsExpansionThresholdQuiet,
		/// <summary>
		/// The MCE entries start at 13, after the thirteen MCNS entries.
		/// </summary>
		MceModule,
		MceEnabled,
		MceDisabled,
		MceExpansionRatio0_4,
		MceExpansionRatio0_6,
		MceExpansionRatio0_7,
		MceExpansionThreshold_50,
		MceExpansionThreshold_60,
	}
}
