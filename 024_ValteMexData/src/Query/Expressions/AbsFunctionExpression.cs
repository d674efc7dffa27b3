namespace ValteMex.Data.Query.Expressions
{
  using System;
  using System.Diagnostics;
  using System.Linq;

  using ValteMex.Data.Utility;

  /// <summary>
  /// Used to support the Abs scalar function.
  /// </summary>
  internal class AbsFunctionExpression : BaseFunctionExpression
  {
    #region Constructors

    public AbsFunctionExpression(IExpression inputValue, TypeInformation resultType)
      : base(FunctionExpressionType.Abs, resultType, new IExpression[] { inputValue })
    {
      if (inputValue == null)
      {
        throw new ArgumentNullException(nameof(inputValue));
      }
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets the name.
    /// </summary>
    /// <value>The name.</value>
    public override string Name
    {
      get { return "Abs"; }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Evaluates the specified tuple to produce a value.
    /// </summary>
    /// <param name="tuple">The tuple containing the data.</param>
    /// <returns>
    /// The computed value resulting from evaluating this expression over the input tuple.
    /// </returns>
    public override object Evaluate(IToople tuple)
    {
      var value = _argumentExpressions[0].Evaluate(tuple);

      // Null in, null out: DBNull is passed through without calling Abs.
      if (value == DBNull.Value)
      {
        return DBNull.Value;
      }

      // Computes through decimal, then converts to the result type; for example -3 becomes 3 in
      // the declared CLR type. A value outside the decimal range throws.
      return TypeHelper.ChangeType(Math.Abs(Convert.ToDecimal(value)), Type.ClrType);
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
      // Abs is visited as a generic function expression, not through an overload of its own.
      return visitor.Visit((IFunctionExpression)this);
    }

    /// <summary>
    /// Accepts the specified visitor.
    /// </summary>
    /// <param name="visitor">The visitor to accept.</param>
    [DebuggerStepThrough]
    public override void Accept(IQueryExpressionVisitor visitor)
    {
      visitor.Visit((IFunctionExpression)this);
    }

    #endregion
  }
}
