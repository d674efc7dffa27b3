/*
 * Base field data types, implicitly 0 to 2, matching DataFormat's first three numbers.
 */
namespace ValteMex.Orion.LogMgmt.Contract.Models.Enums
{
	public enum DataType
	{
		Text,
		Numeric,
		DateTime
	}
}
