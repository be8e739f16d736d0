/*
 * Feature-support enum with a single value, AgcoModule, equal to zero.
 */
namespace DORRAVEL.InfoPredict.Platform.Modules
{
	internal enum AgcoModuleSupport
	{
		AgcoModule
	}
}
