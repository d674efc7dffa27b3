/*
 * Holds one compatibility entry: product id, lowest accepted version string, and a required flag.
 */
namespace ValteMex.Compatibility.Framework.Configuration
{
    public class CompatibleProductConfiguration
    {
        public string Id { get; set; }
        public string MinimalVersion { get; set; }
        public bool Required { get; set; }
    }
}
