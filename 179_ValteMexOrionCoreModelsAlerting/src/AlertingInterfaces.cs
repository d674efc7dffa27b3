using System.Collections.Generic;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Orion.Core.Models.Alerting
{
    /// <summary>
    /// Supplies the objects currently triggered, for ConditionEvaluationContext.
    /// </summary>
    public interface ITriggeredObjectsProvider
    {
        ICollection<string> GetTriggeredObjects();
    }

    /// <summary>
    /// Rewrites a migrated alert condition for the net object types it names.
    /// </summary>
    public interface IConditionPostProcessPlugin
    {
        string[] NetObjects { get; }

        Expr PostProcessCondition(Expr migratedCondition);
    }
}
