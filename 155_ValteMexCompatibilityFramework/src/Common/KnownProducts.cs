namespace ValteMex.Compatibility.Framework.Common
{
    /// <summary>
    /// Ids of the products that have a detector.
    /// </summary>
    public static class KnownProducts
    {
        public static readonly string[] AllProducts = { "NPM", "NCM", "NTA", "SRM", "IPAM", "UDT", "VNQM", "WPM" };
    }
}
