/*
 * Program config support entries: ProgramConfigModule is 0 and FlatBatteryProgramConfig is 1.
 */
namespace DORRAVEL.InfoPredict.Platform.Modules
{
	internal enum ProgramConfigModuleSupport
	{
		ProgramConfigModule,
		FlatBatteryProgramConfig,
	}
}
