namespace ValteMex.NTM.Common.Enums.Merging
{
    /// <summary>
    /// Undefined is 0, so an unset field reads as Undefined.
    /// </summary>
    public enum DiscoverySavingMode
    {
        Undefined = 0,

        Automatically = 1,

        Manually = 2,

        NewMap = 3
    }
}
