namespace ValteMex.Data.Query.Expressions
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Globalization;
  using System.Linq;

  using ValteMex.Data.Utility;

  /// <summary>
  /// abstraction for supporting various types of Aggregate Functions like SUM
  /// and AVG etc.
  /// </summary>
  internal abstract class AggregateExpression : Expression, IAggregateExpression
  {
    #region Fields

    protected readonly Expression expression;
    protected readonly AggregateExpressionStateManager stateManager;
    
    private readonly AggregateType aggregateType;
    private readonly bool isDistinct;
    
    #endregion

    #region Constructors

    /// <param name="aggregateType">The Type of aggregation expression</param>
    /// <param name="expression">The underlying Expression on which to aggregate</param>
    /// <param name="type">The data type returned by this expression</param>
    /// <param name="stateManager">The object responsible for storing expression state</param>
    /// <exception cref="ArgumentNullException">An argument is null.</exception>
    protected AggregateExpression(AggregateType aggregateType, Expression expression, TypeInformation type, AggregateExpressionStateManager stateManager, bool isDistinct = false)
      : base(type, ExpressionType.Aggregate)
    {
      if (expression == null)
      {
        throw new ArgumentNullException(nameof(expression));
      }
      if (stateManager == null)
      {
        throw new ArgumentNullException(nameof(stateManager));
      }

      this.expression = expression;
      this.stateManager = stateManager;
      this.aggregateType = aggregateType;
      this.isDistinct = isDistinct;
    }

    #endregion

    #region Public Properties

    public AggregateType AggregateType
    {
      get { return this.aggregateType; }
    }

    public bool IsDistinct
    {
      get { return this.isDistinct; }
    }
    
    IExpression IAggregateExpression.Argument
    {
      get { return this.Argument; }
    }

    public Expression Argument
    {
      get { return this.expression; }
    }

    /// <summary>
    /// Gets the current value for this instance of an aggregate expression.
    /// </summary>
    /// <value>
    /// The current value for this instance.
    /// </value>
    public object Value
    {
      get
      {
        var state = this.GetState();
        // Returns DBNull until at least one non-null input has been taken in, unless a subclass
        // overrides this.
        if (this.IsCurrentValueAvailable(state))
        {
          var tmp = this.GetCurrentValue(state);
          return this.ConvertChangeType(tmp, this.Type.ClrType);
        }
        return DBNull.Value;
      }
    }

    #endregion

    #region Protected Methods

    protected abstract void Accumulate(double value, AggregateExpressionState state);

    protected abstract double DefaultValue { get; }

    protected abstract double GetCurrentValue(AggregateExpressionState state);

    #endregion

    #region Protected Methods

    protected AggregateExpressionState GetState()
    {
      // State is kept per group and per expression instance, so the same object gathers separate
      // totals for each group.
      return this.stateManager.GetGroupState().GetAggregateExpressionState(this);
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Resets the state of the current group only. A distinct set is cleared, or created on first
    /// use.
    /// </summary>
    public void Clear()
    {
      var state = this.GetState();
      state.Count = 0;
      state.Accumulator = this.DefaultValue;
      if (this.isDistinct)
      {
        if (state.UniqueValues != null)
        {
          state.UniqueValues.Clear();
        }
        else
        {
          state.UniqueValues = new HashSet<object>();
        }
      }
    }

    /// <summary>
    /// Evaluates the specified tuple to produce a value.
    /// </summary>
    /// <param name="tuple">The tuple containing the data.</param>
    /// <returns>
    /// The computed value resulting from evaluating this expression over the input tuple.
    /// </returns>
    public override object Evaluate(IToople tuple)
    {
      var aggregateState = GetState();

      // When this flag is set the input is not evaluated and EmptyAggregateValue is returned
      // instead.
      if (aggregateState.SkipInputEvaluation)
      {
        return this.EmptyAggregateValue;
      }

      var value = this.expression.Evaluate(tuple);

      // Null and DBNull inputs are skipped and not counted, so they do not change Count or the
      // total.
      if ((value != DBNull.Value) && value != null)
      {
        double doubleValue = ConvertToDouble(value);

        Accumulate(doubleValue, aggregateState);
        // Count goes up only after Accumulate, so Accumulate sees the count of earlier values; an
        // average over 2, 4 gets Count 2.
        aggregateState.Count++;
      }

      return this.Value;
    }

    private double ConvertToDouble(object value)
    {
      double doubleValue;
      if (this.CountDateTime && value is DateTime)
      {
        // Dates become OLE Automation numbers so they can be summed or compared as doubles.
        doubleValue = ((DateTime)value).ToOADate();
      }
      else
      {
        // The invariant culture keeps the parsing of string inputs the same on every machine.
        doubleValue = Convert.ToDouble(value, CultureInfo.InvariantCulture);
      }
      return doubleValue;
    }

    private object ConvertChangeType(double result, Type clrType)
    {
      object value;
      if (CountDateTime && clrType == typeof(DateTime))
      {
        // The reverse of ToOADate, used only when the result type is DateTime.
        value = DateTime.FromOADate(result);
      }
      else
      {
        value = TypeHelper.ChangeType(result, clrType);
      }
      return value;
    }

    /// <summary>
    /// Accepts the type of the visitor result.
    /// </summary>
    /// <typeparam name="T">The type of the result of the visitor.</typeparam>
    /// <param name="visitor">The visitor to accept.</param>
    /// <returns>An instance of <typeparamref name="T" />.</returns>
    [DebuggerStepThrough]
    public override T Accept<T>(IQueryExpressionVisitor<T> visitor)
    {
      return visitor.Visit((IAggregateExpression)this);
    }

    /// <summary>
    /// Accepts the specified visitor.
    /// </summary>
    /// <param name="visitor">The visitor to accept.</param>
    [DebuggerStepThrough]
    public override void Accept(IQueryExpressionVisitor visitor)
    {
      visitor.Visit((IAggregateExpression)this);
    }
    #endregion

    #region Overridable

    protected virtual bool IsCurrentValueAvailable(AggregateExpressionState state)
    {
      return state.Count > 0;
    }

    /// <summary>
    /// Returning true causes DateTime args to be accumulated as OLE Automation dates and the result converted back to DateTime.
    /// </summary>
    protected virtual bool CountDateTime { get { return false; } }

    public virtual object EmptyAggregateValue
    {
      get { return DBNull.Value; }
    }
    #endregion
  }

}
