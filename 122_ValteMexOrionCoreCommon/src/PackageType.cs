namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// No explicit values are given, so the underlying numbers follow declaration order.
    /// </summary>
    public enum PackageType
    {
        Full,
        HotStandby,
        AdditionalPoller,
        WebOnly,
        NCMServer
    }
}
