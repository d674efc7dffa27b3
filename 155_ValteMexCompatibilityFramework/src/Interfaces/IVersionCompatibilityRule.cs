using ValteMex.Compatibility.Framework.Configuration;

namespace ValteMex.Compatibility.Framework.Interfaces
{
    public interface IVersionCompatibilityRule
    {
        EvaluatorResult VersionCompareLogic(ProductDescription comparedProduct, CompatibleProductConfiguration compatibleRule);
    }
}
