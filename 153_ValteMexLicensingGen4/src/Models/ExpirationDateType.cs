namespace ValteMex.Licensing.Gen4.Models
{
    /// <summary>
    /// Ways a license expiration is given, stored in one byte.
    /// </summary>
    public enum ExpirationDateType : byte
    {
        Relative = 0,
        Explicit = 1,
        Never = 2
    }
}
