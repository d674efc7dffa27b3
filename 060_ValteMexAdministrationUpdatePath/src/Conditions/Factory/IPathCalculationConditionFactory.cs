/*
 * Supplies the conditions to run before path calculation and, separately, those to run after it.
 */
using System.Collections.Generic;

namespace ValteMex.Administration.UpdatePathResolver.Conditions.Factory
{
    public interface IPathCalculationConditionFactory
    {
        IEnumerable<IPathCalculationCondition> GetPrePathCalculationConditions();
        IEnumerable<IPathCalculationCondition> GetPostPathCalculationConditions();
    }
}
