/*
 * Logging module support entries, numbered 0 to 3 in declaration order.
 */
namespace DORRAVEL.InfoPredict.Platform.Modules
{
	internal enum LoggingModuleSupport
	{
		LoggingModule,
		LoggingModuleEzairo,
		LoggingModuleZENVAREL,
		LoggingModuleOmniDirectionalZENVAREL,
	}
}
