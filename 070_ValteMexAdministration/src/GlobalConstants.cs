/// <summary>
/// Holds DropDeadDate, set to DateTime.MaxValue, the latest representable date.
/// </summary>
internal static class GlobalConstants
{
    public static readonly System.DateTime DropDeadDate = System.DateTime.MaxValue;
}
