/*
 * Declares LocalChange, an empty class with no members.
 */
namespace ValteMex.Orion.Licensing.Lease
{
	public class LocalChange
	{
	}
}
