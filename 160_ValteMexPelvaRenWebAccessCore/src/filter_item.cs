using System;

namespace ValteMex.PelvaRen.WebAccess.Core {
    /// <summary>
    /// One condition of a filter (a FilterItem row): field ETID/EFID, predicate, operator and value(s),
    /// joined to the previous condition by LogicalOperator. The enums are stored as their numbers.
    /// </summary>
    [Serializable]
    public class filter_item {
        public enum enumPredicate { predIs = 0, predIsNot = 1 }
        public enum enumOperator { opEqualTo = 0, opLessThan, opGreaterThan, opLessThanOrEqualTo, opGreaterThanOrEqualTo, opLike, opBetween, opInTheList, opNull }
        public enum enumLogicalOperator { lgopAnd = 0, lgopOr = 1 }

        public UInt32 UID, FID, FIID, ETID, EFID;
        public enumPredicate ValuePredicate;
        public enumOperator ValueOperator;
        public enumLogicalOperator LogicalOperator;
        public string Value, ValueEx;

        public filter_item() {
            this.Value = String.Empty;
            this.ValueEx = String.Empty;
        }
    }
}
