/*
 * Splits the injected path calculation conditions into those run before the path is calculated and
 * those run after it. The split is by each condition's ConditionExecutionMoment, and the original
 * order is kept. Conditions with any other moment appear in neither list.
 */
using System.Collections.Generic;
using System.Linq;

using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.UpdatePathResolver.Conditions.Factory
{
    public class PathCalculationConditionFactory : IPathCalculationConditionFactory
    {
        private readonly IEnumerable<IPathCalculationCondition> conditions;

        public PathCalculationConditionFactory(IEnumerable<IPathCalculationCondition> conditions)
        {
            Require.NotNull(conditions, "conditions");

            this.conditions = conditions;
        }

        public IEnumerable<IPathCalculationCondition> GetPrePathCalculationConditions()
        {
            // The filter is deferred, so it is evaluated again on each enumeration against the
            // injected sequence.
            return this.conditions.Where(condition => condition.ConditionExecutionMoment == ConditionExecutionMoment.PrePathCalculation);
        }

        public IEnumerable<IPathCalculationCondition> GetPostPathCalculationConditions()
        {
            return this.conditions.Where(condition => condition.ConditionExecutionMoment == ConditionExecutionMoment.PostPathCalculation);
        }
    }
}
