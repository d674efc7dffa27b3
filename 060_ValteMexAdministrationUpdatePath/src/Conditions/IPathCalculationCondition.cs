using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdatePathResolver.Conditions
{
    public enum ConditionExecutionMoment
    {
        /// <summary>
        /// Condition will be evaluated right before path calculation.
        /// </summary>
        PrePathCalculation = 0,
        /// <summary>
        /// Condition will be evaluated right after path calculation and will be evaluated only once environment validation succeeds.
        /// </summary>
        PostPathCalculation = 1
    }

    /// <summary>
    /// A check run before or after path calculation; Evaluate reports failure by throwing,
    /// typically one of the validation exceptions.
    /// </summary>
    public interface IPathCalculationCondition
    {
        ConditionExecutionMoment ConditionExecutionMoment { get; }
        void Evaluate(ConditionParameters parameters);
    }
}
