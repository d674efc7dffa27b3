namespace ValteMex.Data.Query.LogicalQueryPlan
{
  using System;
  
  using ValteMex.Data.SWQL.AST;

  /// <summary>
  /// Describes a sort key - an expression and direction.
  /// </summary>
  internal class SortKey
  {
    private bool ascending;
    private SwqlExpression expression;

    /// <summary>
    /// Initializes a new instance of the <see cref="SortKey"/> class.
    /// </summary>
    /// <param name="expression">The expression.</param>
    /// <param name="ascending">if set to <c>true</c> [ascending].</param>
    /// <exception cref="ArgumentNullException">An argument is null.</exception>
    internal SortKey(SwqlExpression expression, bool ascending)
    {
      // The expression is required; direction is a plain bool, true meaning ascending, false
      // descending.
      if (expression == null)
      {
        throw new ArgumentNullException(nameof(expression));
      }
      this.expression = expression;
      this.ascending = ascending;
    }

    /// <summary>
    /// Gets the expression.
    /// </summary>
    /// <value>The expression.</value>
    internal SwqlExpression Expression
    {
      get { return expression; }
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="SortKey"/> is ascending.
    /// </summary>
    /// <value><c>true</c> if ascending; otherwise, <c>false</c>.</value>
    internal bool Ascending
    {
      get { return ascending; }
    }
  }
}
