/*
 * Rule contract: a node in a rule tree with child rules and a parent ID, actions, a condition,
 * module dependencies, state flags, debug options, rank, name, source type, policy type, and
 * threshold, flood-protection and time-window settings.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.LogMgmt.Contract.RuleProcessing.Actions;
using ValteMex.Orion.LogMgmt.Contract.RuleProcessing.Conditions;
using ValteMex.Orion.LogMgmt.Contract.RuleProcessing.Diagnostics;
using ValteMex.Orion.LogMgmt.Contract.RuleProcessing.Rules;

namespace ValteMex.Orion.LogMgmt.Contract.RuleProcessing
{
    public interface ILogRule
    {
        /// <summary>
        /// Children are listed here while each child also carries ParentLogRuleId; the two links
        /// describe the same tree.
        /// </summary>
        IList<ILogRule> ChildRules { get; }

        IList<ILogRuleAction> Actions { get; }

        ICondition Condition { get; set; }

        IList<string> DependentModules { get; }

        bool IsEnabled { get; set; }

        bool IsReadOnly { get; set; }
        
        bool IsHidden { get; set; }

        DebugOptions DebugOptions { get; set; }

        int Rank { get; set; }

        Guid LogRuleId { get; set; }

        Guid? ParentLogRuleId { get; set; }

        string Name { get; set; }

        string SourceType { get; set; }

        LogPolicyType LogPolicyType { get; set; }

        RuleTriggerThreshold TriggerThreshold { get; set; }
        
        RuleFloodProtection FloodProtection { get; set; }
        
        RuleTimeWindow TimeWindow { get; set; }
    }
}
