namespace ValteMex.Orion.LogMgmt.Contract.RuleProcessing.Conditions
{
    /// <summary>
    /// A node of a rule's condition tree: a single field comparison (ILogRuleCondition) or a block
    /// that combines child conditions (ConditionBlock).
    /// </summary>
    public interface ICondition
    {
    }
}
