/*
 * Names the date and time units, from millisecond through year plus week day, that query
 * expressions work with.
 */
namespace ValteMex.Data.Query.Expressions
{
    public enum DatePart
    {
        Millisecond,
        Second,
        Minute,
        Hour,
        Week,
        Day,
        DayOfYear,
        Month,
        Quarter,
        Year,
        WeekDay,
    }
}
