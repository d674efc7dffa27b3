/*
 * Plain record describing an incompatible object, its detail, and its edit-page link.
 */
namespace ValteMex.Orion.Core.Common.Models
{
	public class FIPSIncompatibleObject
	{
		public string Name { get; set; }

		public string Detail { get; set; }

		public string URLToEditPage { get; set; }
	}
}
