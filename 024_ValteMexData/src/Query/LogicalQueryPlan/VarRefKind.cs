/*
 * Internal three-way tag in the logical plan namespace: Column, Computed or SetOp.
 */
namespace ValteMex.Data.Query.LogicalQueryPlan
{
    internal enum VarRefKind
    {
        Column,
        Computed,
        SetOp,
    }
}
