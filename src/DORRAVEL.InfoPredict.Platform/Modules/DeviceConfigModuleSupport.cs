/*
 * Device configuration feature values, including rechargeable battery and battery-check interval
 * variants.
 */
namespace DORRAVEL.InfoPredict.Platform.Modules
{
	internal enum DeviceConfigModuleSupport
	{
		DeviceConfigModule,
		DeviceConfigRechargeableBattery,
		BatteryCheckIntervalDORRAVEL,
		BatteryCheckIntervalZENVAREL,
	}
}
