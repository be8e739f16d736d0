/*
 * Names the marketing models that the model codes map to, with Unknown as zero.
 */
namespace DORRAVEL.Models.Device
{
	public enum MarketingModel
	{
		Unknown = 0,
		LifeRitePl,
		LifeRitePlA,
		Lof_32,
		LifeStyle,
		RIC_64_1,
		RIC_64_2,
		TwistPl,
		Ibpl_1,
		InsioNxPl,
		Vytal1,
		DeviceConfigRechargeableDevice,
		ArmarisBtHp,
		ArmarisBtDedicated,
		OpusBtHp,
		MotionBtDedicated,
		HT91590 = 91590,
		Lillian = 265146,
		BTEV_330682 = 330682,
		ITCIIOOSV_396218 = 396218,
		/// <summary>
		/// Harmony shares the value 396218, so it equals ITCIIOOSV_396218.
		/// </summary>
		Harmony = ITCIIOOSV_396218,
	}
}
