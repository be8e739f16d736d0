/*
 * Declares an empty interface that has no members to implement.
 */
namespace DORRAVEL.Models
{
	public interface IModel
	{
	}
}
