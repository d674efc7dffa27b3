/*
 * Writes a compact one-line text form of a SWQL expression into a StringBuilder owned by the
 * caller, appending as the tree is walked. Only the node kinds overridden here produce text this
 * way; all other nodes go to DefaultSwqlExpressionVisitor.
 */
namespace ValteMex.Data.Query.Swql
{
    using ValteMex.Data.SWQL;
    using ValteMex.Data.SWQL.AST;

    using System;
    using System.Text;

    internal class ParseTreeDumper : DefaultSwqlExpressionVisitor
    {
        private readonly StringBuilder sb;

        /// <summary>
        /// Throws ArgumentNullException for a null builder. The builder is shared with the caller,
        /// who reads the result from it.
        /// </summary>
        internal ParseTreeDumper(StringBuilder sb)
        {
            if (sb == null)
                throw new ArgumentNullException("sb");
            this.sb = sb;
        }

        internal override void Visit(BinaryExpression binary)
        {
            // Each binary node is fully parenthesised, with the kind's enum name between the
            // operands and a space after the closing paren, as in "(A KIND B) ".
            sb.Append("(");
            binary.Left.Accept(this);
            sb.AppendFormat(" {0} ", binary.ExpressionKind);
            binary.Right.Accept(this);
            sb.Append(") ");
        }

        internal override void Visit(EntityExpression entity)
        {
            sb.Append(entity.FullName);
        }

        internal override void Visit(OrderByColumn sortColumn)
        {
            sortColumn.Expression.Accept(this);
            sb.AppendFormat(" {0}", sortColumn.SortDirection);
        }

        internal override void Visit(ConstantExpression literal)
        {
            sb.Append(literal.Value);
        }

        internal override void Visit(FunctionCallExpression function)
        {
            // Writes the name and the comma-separated parameters, then also passes the node to the
            // base visitor.
            sb.Append(function.FunctionName);
            sb.Append("(");
            bool first = true;
            foreach (var expr in function.Parameters)
            {
                if (!first)
                    sb.Append(", ");
                expr.Accept(this);
                first = false;
            }
            sb.Append(")");
            base.Visit(function);
        }

        internal override void Visit(ParameterExpression parameter)
        {
            sb.Append("@");
            sb.Append(parameter.Name);
        }

        internal override void Visit(AggregateExpression aggregateExpression)
        {
            sb.Append(aggregateExpression);
        }
    }
}
