using System;
using System.Diagnostics;
using ValteMex.Logging;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.LogicalQueryPlan
{
  /// <summary>
  /// The RowWindow of from and to rows
  /// </summary>
  internal class RowWindowOp : Op
  {
        #region Internal properties

        internal SwqlExpression FromRowNumber { get; set; }

        internal SwqlExpression ToRowNumber { get; set; }

        internal bool WithTotalRows { get; set; }

        #endregion Internal properties

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="RowWindowOp"/> class with rowwindow values and count
    /// </summary>
    /// <param name="fromRowNumber">From row</param>
    /// <param name="toRowNumber">To Row</param>
    /// <param name="withTotalRows">With Total Rows</param>
    internal RowWindowOp(SwqlExpression fromRowNumber, SwqlExpression toRowNumber, bool withTotalRows)
    {
          // The bounds are stored as expressions without checks; a top of N is built as row 1 to N
          // with no total row count.
          this.FromRowNumber = fromRowNumber;
          this.ToRowNumber = toRowNumber;
          this.WithTotalRows = withTotalRows;
    }

    #endregion Constructors       

    #region Visitors

    /// <summary>
    /// Accepts the specified visitor.
    /// </summary>
    /// <param name="visitor">The visitor.</param>
    [DebuggerStepThrough]
    internal override void Accept(OpVisitor visitor, Node node)
    {
      if (visitor == null)
      {
        throw new ArgumentNullException("visitor");
      }

      if (node == null)
      {
        throw new ArgumentNullException("node");
      }

      visitor.Visit(this, node);
    }

    /// <summary>
    /// Accepts the specified visitor.
    /// </summary>
    /// <typeparam name="T">Type of the return value.</typeparam>
    /// <param name="visitor">The visitor.</param>
    /// <returns>A value of type T.</returns>
    [DebuggerStepThrough]
    internal override T Accept<T>(OpVisitorOfT<T> visitor, Node node)
    {
      if (visitor == null)
      {
        throw new ArgumentNullException("visitor");
      }

      if (node == null)
      {
        throw new ArgumentNullException("node");
      }

      return visitor.Visit(this, node);
    }
    #endregion
  }
}
