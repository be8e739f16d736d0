namespace DORRAVEL.InfoPredict.Platform
{
	/// <summary>
	/// Members are numbered from 0 in order, so inserting one renumbers those after it.
	/// </summary>
	public enum PolarPattern
	{
		OmniDirectional = 0,
		HyperCardioid,
		TheatreHyperCardioid,
		SuperCardioid,
		Cardioid,
		BiDirectional,
	}
}
