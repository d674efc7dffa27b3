using System.Diagnostics;

namespace ValteMex.Data.SubscriptionSWQL.AST
{
    /// <summary>
    /// A logical unit of SWQL describing an object.  This object forms the atoms of SWQL as well as a part of 
    /// the program tree.
    /// </summary>
    [DebuggerDisplay("{DebuggerDisplay,nq}") ]
    public abstract class Expression
    {
        public abstract void Accept( ExpressionVisitor expressionVisitor );
        public abstract T Accept<T>(ExpressionVisitor<T> expressionVisitor);

        /// <summary>
        /// Shown in the debugger as the printed query text, so a failure in SubscriptionPrinter
        /// shows up in the debugger display.
        /// </summary>
        private string DebuggerDisplay
        {
            get { return SubscriptionPrinter.Print(this); }
        }
    }
}
