/*
 * Groups string constants naming engine properties, each stored as a readable label containing
 * spaces.
 */
namespace ValteMex.Orion.Core.Common.Models
{
	public class EnginePropertyType
	{
		public const string TotalWeight = "Total Weight";

		public const string ScaleFactor = "Scale Factor";

		public const string ScaleLicenses = "Scale Licenses";
	}
}
