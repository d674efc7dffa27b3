/*
 * A single shared instance hands aggregates the group state of the current QueryExecutionContext.
 * GetGroupState is virtual, so a subclass can supply the group state some other way.
 */
namespace ValteMex.Data.Query.Expressions
{
  public class AggregateExpressionStateManager
  {
    private static readonly AggregateExpressionStateManager instance = new AggregateExpressionStateManager();

    public static AggregateExpressionStateManager Instance
    {
      get { return AggregateExpressionStateManager.instance; }
    }

    public virtual AggregationGroupState GetGroupState()
    {
      return ((IQueryExecutionContextInternal)QueryExecutionContext.Current).AggregationGroupState;
    }
  }
}
