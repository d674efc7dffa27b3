using System;

/// <summary>
/// Project wide global constants.
/// </summary>
static class GlobalConstants
{
    /// <summary>
    /// Multi-purpose value that represents the end of time. Since data storage and comparison types (Oracle and .NET) do not support a maximal value for date/time types, we created a drop dead date value that is set to DateTime.MaxValue. That is the value that is to be used in place of null dates in code. In the database, it is ignored when caclulating min/max so either NULL or DropDeadDate means the null value. It also defines the list of valid dates.
    /// </summary>
    public static readonly DateTime DropDeadDate = DateTime.MaxValue;
}
