namespace ValteMex.Orion.Core.Common.Alerting
{
	/// <summary>
	/// Optional service that condition types receive through their service container; it
	/// supplies the values of enum-typed entity fields.
	/// </summary>
	public interface IEnumFieldValueExtractor
	{
	}
}
