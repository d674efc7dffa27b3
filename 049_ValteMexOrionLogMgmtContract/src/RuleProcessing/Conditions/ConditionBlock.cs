/*
 * A condition node that combines child conditions under one BlockOperator; Conditions starts as an
 * empty array rather than null.
 */
using System;

namespace ValteMex.Orion.LogMgmt.Contract.RuleProcessing.Conditions
{
    public class ConditionBlock : ICondition
    {
        public BlockOperator Operator { get; set; }
        public ICondition[] Conditions { get; set; }

        public ConditionBlock()
        {
            Conditions = Array.Empty<ICondition>();
        }
    }
}
