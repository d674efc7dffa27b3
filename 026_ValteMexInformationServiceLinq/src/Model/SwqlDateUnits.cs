namespace ValteMex.InformationService.Linq.Model
{
    /// <summary>
    /// Units of SwqlFunctions.AddDate; the name is sent in lower case ('day').
    /// </summary>
    public enum SwqlDateUnits
    {
        Millisecond,
        Second,
        Minute,
        Hour,
        Day,
        Week,
        Month,
        Year
    }

    /// <summary>
    /// Parts that SwqlFunctions.DateTrunc can truncate to; the name is sent in lower case.
    /// </summary>
    public enum SwqlDatePart
    {
        Minute,
        Hour,
        Day,
        Week,
        Month,
        Quarter,
        Year
    }
}
