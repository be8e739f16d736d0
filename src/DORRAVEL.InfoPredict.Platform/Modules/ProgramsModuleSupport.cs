/*
 * Programs module support entries numbered 0 to 2, two of them start-up delays.
 */
namespace DORRAVEL.InfoPredict.Platform.Modules
{
	internal enum ProgramsModuleSupport
	{
		ProgramsModule,
		StartupDelay0,
		StartupDelay2,
	}
}
