/*
 * Holds the per-group running state of each aggregate expression, created lazily on first request.
 * AggregateExpressionState carries the accumulator, the non-null input count, the distinct-value
 * set and a flag that makes an aggregate skip evaluating its input.
 */
namespace ValteMex.Data.Query.Expressions
{
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Abstract base class for the group state
  /// </summary>
  public abstract class AggregationGroupState
  {
    private readonly IDictionary<IAggregateExpression, AggregateExpressionState> aggregateExpressionStates = new Dictionary<IAggregateExpression, AggregateExpressionState>();

    protected AggregationGroupState()
    {
    }

    public abstract int GetGroupingMask(IFunctionExpression groupingFunctionExpression);

    public AggregateExpressionState GetAggregateExpressionState(IAggregateExpression expression)
    {
      if (expression == null)
      {
        throw new ArgumentNullException(nameof(expression));
      }

      AggregateExpressionState state;

      // The dictionary is keyed by the expression object. A miss stores a fresh state (Accumulator
      // 0, Count 0, UniqueValues null, SkipInputEvaluation false), so later calls for the same
      // expression within this group return that same state.
      if (!this.aggregateExpressionStates.TryGetValue(expression, out state))
      {
        state = new AggregateExpressionState();
        this.aggregateExpressionStates.Add(expression, state);
      }

      return state;
    }
  }

  /// <summary>
  /// Group State for AggregateExpression.
  /// </summary>
  public class AggregateExpressionState
  {
    public double Accumulator
    {
      get;
      set;
    }

    public int Count
    {
      get;
      set;
    }

    public HashSet<object> UniqueValues
    {
      get;
      set;
    }

    public bool SkipInputEvaluation
    {
      get;
      set;
    }
  }
}
