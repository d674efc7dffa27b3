using System;
using System.Diagnostics;
using System.Globalization;
using ValteMex.Logging;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.LogicalQueryPlan
{
  /// <summary>
  /// The Row Percentage Op given a percentage value.
  /// </summary>
  internal class RowPercentageOp : Op
  {
        #region Internal properties

        internal SwqlExpression Percentage { get; set; }

        #endregion Internal properties       

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="RowPercentageOp"/> class.
    /// </summary>
    /// <param name="percent">the Percentage expression.</param>
    internal RowPercentageOp(SwqlExpression percent)
        {
            // Only constant percentages are checked, in the range 0 to 100 inclusive; expression
            // values are passed through unchecked.
            if (percent is ConstantExpression)
            {
                // The constant must convert to a 32-bit integer, or the conversion throws before
                // the range check.
                int value = Convert.ToInt32(((ConstantExpression)percent).Value, CultureInfo.InvariantCulture);
                if (value < 0 || value > 100)
                {
                  throw new IndexOutOfRangeException("percent");
                }
            }

            this.Percentage = percent;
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
