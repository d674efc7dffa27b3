/*
 * Single rule condition: compares a log source field, or a named sub-field, against a list of
 * values using a RuleProcessingComparison.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.LogMgmt.Contract.Models;
using ValteMex.Orion.LogMgmt.Contract.RuleProcessing.LogSourceFields;

namespace ValteMex.Orion.LogMgmt.Contract.RuleProcessing.Conditions
{
    public interface ILogRuleCondition : ICondition
    {
        Guid LogRuleConditionId { get; set; }

        ILogSourceField Field { get; set; }
        
        /// <summary>
        /// A list, so one condition can hold several operands.
        /// </summary>
        IList<IFieldValue> ComparisonValues { get; }
        
        RuleProcessingComparison Comparison { get; set; }
        
        string SubFieldName { get; set; }
    }
}
