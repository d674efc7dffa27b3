/*
 * Evaluates a feature's conditions, giving a result plus condition message ids.
 */
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdateEngine.Features
{
    public interface IFeatureConditionEvaluator
    {
        FeatureConditionEvaluationDetails Evaluate(Feature feature);
    }
}
