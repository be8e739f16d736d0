/*
 * Declares a model-code enum that has no named values.
 */
namespace DORRAVEL.Models.Device
{
	/// <summary>
	/// No named values exist, so only cast numbers, such as zero, can occur.
	/// </summary>
	public enum SonovaModelCode
	{
	}
}
