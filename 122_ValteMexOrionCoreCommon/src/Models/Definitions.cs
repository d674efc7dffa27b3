namespace ValteMex.Orion.Core.Common.Models
{
	/// <summary>
	/// The XML namespace of the Core data contracts.
	/// </summary>
	public static class Definitions
	{
		public const string Namespace = "http://schemas.valtemex.com/2008/Core";
	}
}
