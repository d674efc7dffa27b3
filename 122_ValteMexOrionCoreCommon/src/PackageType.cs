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
        NCMServer,
        // Read by 032's lease-change subscribers: no Orion package installed (remote lease changes are not watched).
        None
    }
}
