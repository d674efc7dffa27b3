using System;

/// <summary>
/// Global Constants
/// </summary>
internal static class GlobalConstants
{
    /// <summary>
    /// The expiration date we're using for debug interface only until Platform-Wide Feature Toggle Page is available.
    /// </summary>
    public static readonly DateTime DropDeadDate = DateTime.MaxValue;
}
