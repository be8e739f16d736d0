namespace DORRAVEL.Models.Device
{
	/// <summary>
	/// A ZENVAREL model, identified by the model id its MDA holds.
	/// </summary>
	public enum ZenvarelModelCode
	{
		Unknown,
		Life_6,
		Life_2_RITE,
		RITE_2_BTEStyle,
		BTE_32_EM,
		BTE_32_Acoustic,
		BTE_32_LOC,
		RITE_32_Acoustic,
		LifeBTEPl,
		LifeStylePl,
		RITE_32_HF,
		RITE_64_HF,
		IBPL_1,
		FOD,
		LuxorItcRic,
		UNIQUE_1,
		UNIQUE_2,
		Twist,
		InsioNxPl,
		Sonacom2s_MvA,
		SonacomSmo,
		Ezairo2NAA1,
	}
}
