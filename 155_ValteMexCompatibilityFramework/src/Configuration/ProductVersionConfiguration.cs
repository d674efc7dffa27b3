/*
 * Describes one configured product version: its id and version string, compatible products, a
 * version-rule type name, and evaluator names to disable or enable.
 */
namespace ValteMex.Compatibility.Framework.Configuration
{
    public class ProductVersionConfiguration
    {
        public CompatibleProductConfiguration[] CompatibleProducts { get; set; }

        public string Id { get; set; }
        public string Version { get; set; }
        public string VersionCompatibilityRuleType { get; set; }
        public string[] DisabledEvaluators { get; set; }
        public string[] EnabledEvaluators { get; set; }
    }
}
