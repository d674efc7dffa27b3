/*
 * Enumerations for the subscription query tree: unary and binary operators, event kinds and
 * subscription kinds.
 */
namespace ValteMex.Data.SubscriptionSWQL.AST
{
    public enum UnaryOperator
    {
        Not = 0,
        IsNull = 1,
        IsNotNull = 2,
    }
    /// <summary>
    /// These members have no explicit values, so each value follows declaration order: And is 0 and
    /// IsA is 10.
    /// </summary>
    public enum Operator
    {
        And,
        Or,
        EqualTo,
        NotEqualTo,
        LessThan,
        GreaterThan,
        LessThanOrEqualTo,
        GreaterThanOrEqualTo,
        Like,
        NotLike,
        IsA,
    }
    public enum Event
    {
        Changed=0,
        Added=1,
        Deleted=2,
    }
    public enum SubscriptionType
    {
        ChangeSubscription = 0,
        EventSubscription = 1,
        ConditionSubscription = 2,
    }

}
