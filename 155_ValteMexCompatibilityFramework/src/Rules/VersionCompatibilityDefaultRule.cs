/*
 * Default version rule: fails only when ProductVersion's > operator ranks the configured minimal
 * version above the compared product's version, so an equal version passes.
 */
using ValteMex.Compatibility.Framework.Configuration;
using ValteMex.Compatibility.Framework.Interfaces;

namespace ValteMex.Compatibility.Framework.Rules
{
    internal class VersionCompatibilityDefaultRule : IVersionCompatibilityRule
    {
        public EvaluatorResult VersionCompareLogic(ProductDescription comparedProduct, CompatibleProductConfiguration compatibleRule)
        {
            if (new ProductVersion(compatibleRule.MinimalVersion) > comparedProduct.Version)
                return new EvaluatorResult(EvaluatorStatus.Failed);

            return new EvaluatorResult(EvaluatorStatus.Successful);
        }
    }

}
