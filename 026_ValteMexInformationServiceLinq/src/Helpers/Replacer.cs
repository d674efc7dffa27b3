using System.Linq.Expressions;
using ValteMex.InformationService.Linq.ExpressionDefinition;
using ValteMex.InformationService.Linq.SWQL;

namespace ValteMex.InformationService.Linq.Helpers
{
	/// <summary>
	/// Generic expression visitor that replace one expresion with another
	/// </summary>
    public class Replacer : SwqlTreeVisitor
    {
        Expression searchFor;
        Expression replaceWith;

		/// <summary>
		/// Replaces expression in expression tree
		/// </summary>
		/// <param name="expression">The expression.</param>
		/// <param name="searchFor">The search for.</param>
		/// <param name="replaceWith">The replace with.</param>
		/// <returns>Transformed expression</returns>
        public Expression Replace(Expression expression, Expression searchFor, Expression replaceWith)
        {
            this.searchFor = searchFor;
            this.replaceWith = replaceWith;
            return expression.Accept(this);
        }

        /// <summary>
        /// Visits the specified expression.
        /// </summary>
        /// <param name="exp">The exp.</param>
        /// <returns></returns>
        public override Expression Visit(Expression exp)
        {
            // Matching is by reference, so only the exact node instance is replaced, not an
            // equal-looking copy, and the replacement is not visited further.
            if (exp == searchFor)
            {
                return replaceWith;
            }

            return base.Visit(exp);
        }
    }
}
