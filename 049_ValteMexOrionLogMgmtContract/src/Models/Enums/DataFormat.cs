/*
 * Value formats for log fields; numbers are explicit, so reordering members keeps stored values.
 */
namespace ValteMex.Orion.LogMgmt.Contract.Models.Enums
{
	public enum DataFormat
	{
		Text = 0,
		Numeric = 1,
		DateTime = 2,
		IpAddress = 3,
		DayOfWeek = 4,
		Color = 5,
		JsonObject = 6,
		JsonArray = 7,
		NumericList = 8
	}
}
