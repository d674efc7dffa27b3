/*
 * Rule action contract with ID, general and specific names and descriptions, an icon name, action
 * type, configurability, allowed log source types and an enabled switch, extending
 * ISupportedFeatures.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.Feature.Client;
using ValteMex.Orion.LogMgmt.Contract.Models.Enums;

namespace ValteMex.Orion.LogMgmt.Contract.RuleProcessing.Actions
{
    public interface ILogRuleAction : ISupportedFeatures
    {
        Guid LogRuleActionId { get; set; }

        string GeneralName { get; }

        string GeneralDescription { get; }

        string Name { get; set; }

        string Description { get; }

        string DescriptionTemplate { get; }

        string XuiIconName { get; }

        RuleActionType Type { get; }

        bool IsConfigurable { get; }

        IReadOnlyList<LogSourceType> LogSourceRestrictions { get; }

        bool Enabled { get; set; }

    }

    /// <summary>
    /// Unknown is 0, the default of an unset RuleActionType.
    /// </summary>
    public enum RuleActionType
    {
        Unknown,
        Processing,
        Alerting
    }
}
