/*
 * Kinds of date and time display, including a custom-format option.
 */
namespace ValteMex.Orion.Core.Reporting.Presenters.Text
{
    public enum DateTimeType
    {
        Time,
        Date,
        DateTime,
        DayOfWeek,
        Month,
        Year,
        CustomFormat
    }
}
