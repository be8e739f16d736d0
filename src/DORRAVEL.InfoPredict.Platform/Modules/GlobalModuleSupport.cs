/*
 * Support entries for global modules and telecoil settings, numbered 0 to 7 in declaration order.
 */
namespace DORRAVEL.InfoPredict.Platform.Modules
{
	internal enum GlobalModuleSupport
	{
		VoicePromptsModule,
		RockerSwitchModule,
		StandByModule,
		PowerInModule,
		TelecoilSensitivity20,
		TelecoilCalibrationGain20,
		TelecoilCalibrationGain22,
		TelecoilCalibrationGain26,
	}
}
