/*
 * Looks up display texts for feature names and for condition ids.
 */
namespace ValteMex.Administration.UpdateEngine.Features
{
    public interface IFeatureTextResourcesMapper
    {
        string GetFeatureDescriptionMessage(string featureName);

        string GetConditionMessage(string conditionId);
    }
}
