/*
 * Maps ZENVAREL and DORRAVEL model codes to one MarketingModel each, through two overloads that
 * each use a switch.
 */
namespace DORRAVEL.Models.Device
{
	public static class HearingAidModelFactory
	{
		public static MarketingModel GetMarketingModel(ZenvarelModelCode code)
		{
			switch (code)
			{
				case ZenvarelModelCode.Life_6:
					return MarketingModel.LifeRitePl;
				case ZenvarelModelCode.Life_2_RITE:
					return MarketingModel.LifeRitePlA;
				// These four 32-channel BTE and RITE codes all share Lof_32.
				case ZenvarelModelCode.BTE_32_EM:
				case ZenvarelModelCode.BTE_32_Acoustic:
				case ZenvarelModelCode.BTE_32_LOC:
				case ZenvarelModelCode.RITE_32_Acoustic:
					return MarketingModel.Lof_32;
				case ZenvarelModelCode.LifeBTEPl:
				case ZenvarelModelCode.LifeStylePl:
					return MarketingModel.LifeStyle;
				case ZenvarelModelCode.UNIQUE_1:
					return MarketingModel.RIC_64_1;
				case ZenvarelModelCode.UNIQUE_2:
					return MarketingModel.RIC_64_2;
				case ZenvarelModelCode.Twist:
					return MarketingModel.TwistPl;
				case ZenvarelModelCode.IBPL_1:
					return MarketingModel.Ibpl_1;
				case ZenvarelModelCode.InsioNxPl:
					return MarketingModel.InsioNxPl;
				// Codes without a case, such as RITE_32_HF or Ezairo2NAA1, and Unknown itself,
				// return Unknown.
				default:
					return MarketingModel.Unknown;
			}
		}

		public static MarketingModel GetMarketingModel(DorravelModelCode code)
		{
			switch (code)
			{
				case DorravelModelCode.BoxhornDirect:
					return MarketingModel.DeviceConfigRechargeableDevice;
				// Spirit and Hannibal have the same value as Facett (4), so they also match here
				// and give Lillian.
				case DorravelModelCode.Facett:
					return MarketingModel.Lillian;
				case DorravelModelCode.Buchanan:
					return MarketingModel.ArmarisBtHp;
				case DorravelModelCode.Opal:
					return MarketingModel.HT91590;
				case DorravelModelCode.Edison:
					return MarketingModel.BTEV_330682;
				case DorravelModelCode.Insio_2400:
					return MarketingModel.OpusBtHp;
				case DorravelModelCode.Breeze:
					return MarketingModel.MotionBtDedicated;
				case DorravelModelCode.LILLIAN:
					return MarketingModel.ITCIIOOSV_396218;
				case DorravelModelCode.Ezairo:
					return MarketingModel.ArmarisBtDedicated;
				// Any value without a name, such as a code cast from 2, returns Unknown.
				default:
					return MarketingModel.Unknown;
			}
		}
	}
}
