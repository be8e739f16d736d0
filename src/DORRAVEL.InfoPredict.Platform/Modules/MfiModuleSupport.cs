/*
 * A single MFi support entry, MFiModule, with the value zero.
 */
namespace DORRAVEL.InfoPredict.Platform.Modules
{
	internal enum MfiModuleSupport
	{
		MFiModule,
	}
}
