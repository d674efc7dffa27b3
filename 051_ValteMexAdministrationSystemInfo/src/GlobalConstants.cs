/// <summary>
/// Holds a cutoff date set to DateTime.MaxValue, so no DateTime value is later.
/// </summary>
internal static class GlobalConstants
{
    public static readonly System.DateTime DropDeadDate = System.DateTime.MaxValue;
}
