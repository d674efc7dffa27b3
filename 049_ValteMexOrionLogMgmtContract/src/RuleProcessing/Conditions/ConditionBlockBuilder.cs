/*
 * Factory helpers that build a ConditionBlock for And, Or or Not; And and Or take any number of
 * children, and calling them with none gives an empty Conditions array.
 */
namespace ValteMex.Orion.LogMgmt.Contract.RuleProcessing.Conditions
{
    public static class ConditionBlockBuilder
    {
        public static ConditionBlock And(params ICondition[] conditions)
        {
            return new ConditionBlock
            {
                Operator = BlockOperator.And,
                Conditions = conditions
            };
        }

        public static ConditionBlock Or(params ICondition[] conditions)
        {
            return new ConditionBlock
            {
                Operator = BlockOperator.Or,
                Conditions = conditions
            };
        }

        /// <summary>
        /// Wraps the single condition in a one-element array, even when it is null.
        /// </summary>
        public static ConditionBlock Not(ICondition condition)
        {
            return new ConditionBlock
            {
                Operator = BlockOperator.Not,
                Conditions = new[] { condition }
            };
        }
    }
}
