/*
 * Single condition: compares a named field to a value using an operator.
 */
namespace ValteMex.Orion.LogMgmt.Contract.Models.LegacyRules
{
    public class Condition
    {
        public string Field { get; set; }

        public LegacyComparisonOperator Comparator { get; set; }

        public string Value { get; set; }
    }
}
