using System;


/// <summary>
/// DateTime.MaxValue means the cut-off date is never reached, so a comparison against it cannot
/// expire.
/// </summary>
internal static class GlobalConstants {
    public static readonly DateTime DropDeadDate = DateTime.MaxValue;
}
