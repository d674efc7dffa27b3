using System;

/// <summary>
/// deals with inconsistency between SWIS and SAM annotations
/// </summary>
internal static class GlobalConstants
{
    /// <summary>
    /// SWIS uses DateTime.MaxValue annotation, SAM uses "9999-12-31T23:59:59.9999999+00:00"
    /// </summary>
    public static readonly DateTime DropDeadDate = DateTime.MaxValue;
}
