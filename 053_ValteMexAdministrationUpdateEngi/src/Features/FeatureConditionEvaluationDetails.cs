/*
 * Holds the combined result of a feature's condition checks, plus the IDs of the conditions that
 * raised warnings.
 */
using System.Collections.Generic;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdateEngine.Features
{
    public class FeatureConditionEvaluationDetails
    {
        public ConditionResult Result { get; set; }
        public List<string> ConditionMessageIds { get; set; }

        /// <summary>
        /// This constructor leaves ConditionMessageIds null, so callers must check for null, not
        /// just for an empty list.
        /// </summary>
        public FeatureConditionEvaluationDetails(ConditionResult result)
        {
            Result = result;
        }

        public FeatureConditionEvaluationDetails(ConditionResult result, List<string> conditionMessageIds)
        {
            Result = result;
            ConditionMessageIds = conditionMessageIds;
        }
    }
}
