/*
 * Turns a subscription query syntax tree back into query text by walking it as a visitor. Every
 * Visit overload appends to one shared StringBuilder. Print wraps a fresh buffer in a printer,
 * lets the root node dispatch into the matching Visit, and returns the accumulated text; each
 * Visit calls Accept on its children in the order the output needs them. Two flags carry context
 * down the walk: one wraps nested condition clauses in parentheses, the other picks CHANGED or
 * CHANGES for events. Precedence helpers decide where operator expressions need parentheses so the
 * tree's grouping survives in the text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

using ValteMex.Data.SQL;
using ValteMex.Data.SubscriptionSWQL.AST;
using ValteMex.Data.Utility;
using QualifiedName = ValteMex.Data.SubscriptionSWQL.AST.QualifiedName;

namespace ValteMex.Data.SubscriptionSWQL
{
    /// <summary>
    /// Converts a SWQL.SubscriptionSWQL AST into a textual representation
    /// </summary>
    public class SubscriptionPrinter : ExpressionVisitor
    {
        /// <summary>
        /// Builds a SWQL.SubscriptionSWQL text from specified AST
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        public static string Print(Expression expression)
        {
            // A null root is rejected before any printer or buffer is created.
            if (expression == null)
                throw new ArgumentNullException("expression");
            var buffer = new StringBuilder();
            // Each call gets its own printer and buffer, so both context flags start false and no
            // text carries over between calls.
            var printer = new SubscriptionPrinter(buffer);
            // Accept dispatches to the Visit overload for the root's concrete type, which writes
            // its text and visits its children into the same buffer.
            expression.Accept(printer);

            return buffer.ToString();
        }
        /// <summary>
        /// Private, so within this class printers are only made by Print, which supplies the buffer
        /// that every Visit writes to.
        /// </summary>
        private SubscriptionPrinter(StringBuilder buffer)
        {
            this.buffer = buffer;
        }

        // the string formatter for TimeSpan-like string duration
        private static readonly string[,] TimeSpanFormats =
        {
            {@"hh\:mm\:ss", @"hh\:mm\:ss\.FFFFFFF"},
            {@"d\.hh\:mm\:ss", @"d\.hh\:mm\:ss\.FFFFFFF"},
        };

        /// <summary>
        /// Prints out event subscription query
        /// </summary>
        /// <param name="eventSubscriptionQuery"></param>
        public override void Visit(EventSubscriptionQuery eventSubscriptionQuery)
        {
            // SUBSCRIBE IndicationType
            // WHERE WHERE_EXPRESSION
            buffer.AppendFormat("SUBSCRIBE {0}", eventSubscriptionQuery.IndicationType.FullName);
            // The WHERE part is optional; with no condition the output is the single line
            // "SUBSCRIBE" plus the indication type's full name.
            if (eventSubscriptionQuery.Condition != null)
            {
                buffer.AppendLine();
                buffer.Append("WHERE ");
                eventSubscriptionQuery.Condition.Accept(this);
            }
        }

        /// <summary>
        /// Prints out change query
        /// </summary>
        /// <param name="changeSubscriptionQuery"></param>
        public override void Visit(ChangeSubscriptionQuery changeSubscriptionQuery)
        {
            // SUBSCRIBE CHANGES TO EntityType
            // INCLUDE INCLUDE EXPRESSION,....
            // WHEN BOOL EXPRESSION
            // WITHIN TIMESPAN-LIKE STRING

            buffer.Append("SUBSCRIBE CHANGES TO ");
            // The entity type is visited as a qualified name, so it gets the same bracketed form
            // as any other name.
            changeSubscriptionQuery.EntityType.Accept(this);

            // Prints nothing when the include list is null or empty; otherwise "INCLUDE " and the
            // comma-separated items start a new line.
            FormatListClause(changeSubscriptionQuery.IncludeExpressions, "INCLUDE ");

            // Each optional part starts its own line, in the fixed order INCLUDE, WHEN,
            // RETROACTIVE, WITHIN.
            if (changeSubscriptionQuery.Condition != null)
            {
                buffer.AppendLine();
                buffer.Append("WHEN ");
                changeSubscriptionQuery.Condition.Accept(this);
            }

            // RETROACTIVE is a bare keyword, printed only when the flag is set.
            if (changeSubscriptionQuery.Retroactive)
            {
                buffer.AppendLine();
                buffer.Append("RETROACTIVE");
            }

            if (changeSubscriptionQuery.WithinClause != null)
            {
                buffer.AppendLine();
                changeSubscriptionQuery.WithinClause.Accept(this);
            }
        }

        /// <summary>
        /// Prints out a condition subscription query
        /// </summary>
        /// <param name="conditionSubscriptionQuery"></param>
        public override void Visit(ConditionSubscriptionQuery conditionSubscriptionQuery)
        {
            // The previous flag value is saved and restored in finally, so the flag stays true
            // only while this query's parts are printed, even if printing throws; events printed
            // meanwhile use CHANGED instead of CHANGES.
            bool wasConditionSubscriptionQuery = isConditionSubscriptionQuery;
            try
            {
                isConditionSubscriptionQuery = true;

                // COMPLEX_EVENT_CLAUSE 
                // INCLUDE INCLUDE_EXPRESSION,...
                buffer.Append("SUBSCRIBE ");
                // The condition clause continues the "SUBSCRIBE " line because its ON list is
                // printed without a leading newline.
                conditionSubscriptionQuery.ConditionClause.Accept(this);
                FormatListClause(conditionSubscriptionQuery.IncludeExpressions, "INCLUDE ");
            }
            finally
            {
                isConditionSubscriptionQuery = wasConditionSubscriptionQuery;
            }
        }

        /// <summary>
        /// Prints condition clause
        /// </summary>
        /// <param name="conditionClause"></param>
        public override void Visit(ConditionClause conditionClause)
        {
            // ON [SOURCE_EXP, ...]
            // WHERE WHERE_EXPRESSION
            // GROUP BY [PROPERTY, ...]
            // HAVING HAVING_EXPRESSION
            if (putConditionClauseInParens)
                buffer.Append('(');
            // Only clauses reached while another condition clause is printing get parentheses. The
            // outermost clause sees the flag false and prints bare; setting it true below wraps
            // any clause nested in its sources, filter or having.
            bool wasConditionClauseInParens = putConditionClauseInParens;
            try
            {
                putConditionClauseInParens = true;
                // ON and its comma-separated sources stay on the current line; a null or empty
                // source list prints no ON at all.
                FormatListClause(conditionClause.Sources, "ON ", prependWithNewLine: false);
                if (conditionClause.Filter != null)
                {
                    buffer.AppendLine();
                    buffer.Append("WHERE ");
                    conditionClause.Filter.Accept(this);
                }
                // GROUP BY goes on a new line only if there is at least one grouping item.
                FormatListClause(conditionClause.GroupedBy, "GROUP BY ");
                if (conditionClause.Having != null)
                {
                    buffer.AppendLine();
                    buffer.Append("HAVING ");
                    conditionClause.Having.Accept(this);
                }
            }
            finally
            {
                // Restored before the closing check, so the closing parenthesis is printed exactly
                // when the opening one was.
                putConditionClauseInParens = wasConditionClauseInParens;
            }
            if (putConditionClauseInParens)
                buffer.Append(')');
        }

        /// <summary>
        /// Prints source expression
        /// </summary>
        /// <param name="sourceExpression"></param>
        public override void Visit(SourceExpression sourceExpression)
        {
            // Entity [AS alias] [WITHIN timespan] [ON correlationExpression]
            sourceExpression.Entity.Accept(this);
            // A non-empty alias is printed in brackets, e.g. alias N gives " AS [N]". The optional
            // parts follow in the order alias, WITHIN, ON, on the same line.
            if (!string.IsNullOrEmpty(sourceExpression.Alias))
                buffer.AppendFormat(" AS [{0}]", sourceExpression.Alias);
            if (sourceExpression.WithinClause != null)
            {
                buffer.Append(' ');
                sourceExpression.WithinClause.Accept(this);
            }
            if (sourceExpression.CorrelationExpression != null)
            {
                buffer.Append(" ON ");
                sourceExpression.CorrelationExpression.Accept(this);
            }
        }

        /// <summary>
        /// Prints within clause
        /// </summary>
        /// <param name="withinClause"></param>
        public override void Visit(WithinClause withinClause)
        {
            // WITHIN 'string'
            var duration = withinClause.MaxLatency;
            // The row picks whether days are shown and the column whether a fraction is shown. For
            // example, 1 day 2:03:04 selects row 1, column 0 and gives "1.02:03:04". Half a second
            // has Days 0 and Milliseconds 500, selects row 0, column 1 and gives "00:00:00.5",
            // because the F specifiers drop trailing zeros.
            var durationFormat =
                TimeSpanFormats[duration.Days > 0 ? 1 : 0, duration.Milliseconds > 0 ? 1 : 0];
            // The invariant culture keeps the text the same whatever the current culture is.
            var value = duration.ToString(durationFormat, CultureInfo.InvariantCulture);
            buffer.AppendFormat("WITHIN '{0}'", value);
        }

        /// <summary>
        /// Prints binary expression
        /// </summary>
        /// <param name="binaryExpression"></param>
        public override void Visit(BinaryExpression binaryExpression)
        {
            // (LEFT_OPERAND) OP (RIGHT_OPERAND)

            FormatWithParens(binaryExpression.LeftOperand, ChildNeedsParens(binaryExpression, binaryExpression.LeftOperand));
            // The operator text from GetOperatorSymbol sits between single spaces, e.g. "a = b".
            buffer.AppendFormat(" {0} ", binaryExpression.Operator.GetOperatorSymbol());
            // Passing rhsChild makes an equal-precedence right child keep its grouping, e.g. "a =
            // (b ISA c)", while the same shape on the left prints bare as "a = b ISA c".
            FormatWithParens(binaryExpression.RightOperand, ChildNeedsParens(binaryExpression, binaryExpression.RightOperand, rhsChild: true));
        }

        /// <summary>
        /// Prints unary expression
        /// </summary>
        /// <param name="unaryExpression"></param>
        public override void Visit(UnaryExpression unaryExpression)
        {
            // seems that all unary operators are suffix or prefix only
            // /isnull
            var operatorValue = unaryExpression.Operator.GetOperatorSymbol();
            // IS NULL and IS NOT NULL are postfix: the operand comes first, then a space and the
            // keyword, e.g. "x IS NULL".
            if (unaryExpression.Operator == UnaryOperator.IsNull || unaryExpression.Operator == UnaryOperator.IsNotNull)
            {
                FormatWithParens(unaryExpression.Operand, ChildNeedsParens(unaryExpression, unaryExpression.Operand));
                buffer.Append(' ');
                buffer.Append(operatorValue);
            }
            else
            {
                // Every other unary operator is printed as a prefix.
                buffer.Append(operatorValue);

                // if operator is something like NOT, and operand is likely a boolean value or an identifier, we need to append a space to separate them
                if (Char.IsLetterOrDigit(operatorValue, operatorValue.Length - 1))
                    buffer.Append(' ');

                // NOT (6) with an AND (7) or OR (8) operand gets parentheses, giving "NOT (a AND
                // b)", while a comparison operand stays bare, as in "NOT a = b".
                FormatWithParens(unaryExpression.Operand, ChildNeedsParens(unaryExpression, unaryExpression.Operand));
            }
        }

        /// <summary>
        /// Prints event expression
        /// </summary>
        /// <param name="eventExpression"></param>
        public override void Visit(EventExpression eventExpression)
        {
            // A subject, when present, comes before the event keyword, separated by one space.
            if (eventExpression.Subject != null)
            {
                eventExpression.Subject.Accept(this);
                buffer.Append(' ');
            }

            switch (eventExpression.Event)
            {
                case Event.Changed:
                    // Inside a condition subscription the keyword is CHANGED; anywhere else, such
                    // as in change subscriptions, it is CHANGES.
                    buffer.Append(isConditionSubscriptionQuery ? "CHANGED" : "CHANGES");
                    break;
                case Event.Added:
                    buffer.Append("ADDED");
                    break;
                case Event.Deleted:
                    buffer.Append("DELETED");
                    break;
                // Any other Event value stops printing with an InvalidOperationException.
                default:
                    throw new InvalidOperationException(string.Format("Unknown event {0}", eventExpression.Event));
            }
        }

        /// <summary>
        /// Prints constant expression
        /// </summary>
        /// <param name="constantExpression"></param>
        public override void Visit(ConstantExpression constantExpression)
        {
            // Quoting and conversion of the literal happen in FormatConstant.
            FormatConstant(constantExpression.Value);
        }
        /// <summary>
        /// Prints string constant null
        /// </summary>
        /// <param name="nullConstantExpression"></param>
        public override void Visit(NullConstantExpression nullConstantExpression)
        {
            // Prints the NULL keyword through the same path as a null constant value.
            FormatConstant(null);
        }



        /// <summary>
        /// The Entity Expression
        /// </summary>
        /// <param name="entityExpression"></param>
        public override void Visit(EntityExpression entityExpression)
        {
            entityExpression.Name.Accept(this);
        }

        /// <summary>
        /// Prints the key as a quoted string and the name inside one pair of parentheses, e.g. key
        /// k and name N give ('k',[N]).
        /// </summary>
        public override void Visit(NestedSubscriptionExpression nestedSubscriptionExpression)
        {
            buffer.AppendFormat("('{0}',", nestedSubscriptionExpression.NestedSubscriptionKey);
            nestedSubscriptionExpression.Name.Accept(this);
            buffer.Append(")");
        }
        /// <summary>
        /// Prints property expression
        /// </summary>
        /// <param name="propertyExpression"></param>
        public override void Visit(PropertyExpression propertyExpression)
        {
            // identifier
            propertyExpression.Name.Accept(this);
        }


        /// <summary>
        /// Prints function expression
        /// </summary>
        /// <param name="functionExpression"></param>
        public override void Visit(FunctionExpression functionExpression)
        {
            // FunctionName(Arguments)
            buffer.Append(functionExpression.FunctionName);
            // Arguments are separated by ", "; a function with no arguments prints as "Name()".
            buffer.Append('(');
            bool first = true;
            foreach (var argument in functionExpression.Arguments)
            {
                if (first)
                    first = false;
                else
                    buffer.Append(", ");

                argument.Accept(this);
            }
            buffer.Append(')');
        }


        /// <summary>
        /// INCLUDE INCLUDE_EXPRESSION,...
        /// </summary>
        /// <param name="includeExpression"></param>
        public override void Visit(IncludeExpression includeExpression)
        {
            includeExpression.Expression.Accept(this);
            // The alias is added only when it has non-whitespace characters.
            if (!string.IsNullOrWhiteSpace(includeExpression.Alias))
                buffer.AppendFormat(" AS [{0}]", includeExpression.Alias);
        }

        /// <summary>
        /// Prints out qualified field name
        /// </summary>
        /// <param name="qualifiedName"></param>
        public override void Visit(QualifiedName qualifiedName)
        {
            // No escaping is being made planning that the names do not containg any spaces, keywords or special characters
            if (qualifiedName.Prefix != null)
            {
                // The prefix is printed first through its own visit, followed by a dot and then
                // the bracketed name.
                qualifiedName.Prefix.Accept(this);
                buffer.Append('.');
            }
            // The name is wrapped in brackets as it stands, with no escaping inside.
            buffer.AppendFormat("[{0}]", qualifiedName.Name);
        }

        #region Parentheses Tracking
        /// <summary>
        /// Parentheses appear only when the caller's precedence check asks for them; the child is
        /// visited in between either way.
        /// </summary>
        private void FormatWithParens(Expression expression, bool addParens = true)
        {
            if (addParens)
                buffer.Append('(');
            expression.Accept(this);
            if (addParens)
                buffer.Append(')');
        }

        /// <summary>
        /// Determines whether the given child expression in a binary expression needs parentheses around it in the output string for correct operator precedence.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="child"></param>
        /// <param name="rhsChild"></param>
        /// <returns></returns>
        private static bool ChildNeedsParens(BinaryExpression parent, Expression child, bool rhsChild = false)
        {
            // A larger precedence number binds more loosely, so a child whose number is larger
            // than the parent's is wrapped. For example, OR (8) under AND (7) prints as "(a OR b)
            // AND c", while a comparison (4) under AND prints bare.
            var childBinary = child as BinaryExpression;
            var childUnary = child as UnaryExpression;

            bool childIsLtr;
            int childPrecedence;

            if (childBinary != null)
            {
                // The same operator repeated needs no parentheses when IsAssociative accepts it,
                // because regrouping it does not change the result.
                if (parent.Operator == childBinary.Operator && IsAssociative(parent.Operator))
                    return false;

                childPrecedence = GetOperatorPrecedence(childBinary.Operator);
                childIsLtr = IsLeftToRightAssociative(childBinary.Operator);
            }
            else if (childUnary != null)
            {
                childPrecedence = GetOperatorPrecedence(childUnary.Operator);
                // Unary children count as left-to-right. IS NULL (1) is never wrapped under a
                // binary operator, but NOT (6) under "=" (5) is, giving "(NOT a) = b".
                childIsLtr = true;
            }
            else
            {
                // Constants, properties, functions and other non-operator nodes never need
                // parentheses.
                return false;
            }

            var parentPrecedence = GetOperatorPrecedence(parent.Operator);
            if (childPrecedence != parentPrecedence)
                return childPrecedence > parentPrecedence;

            // With equal precedence only a right-hand child is wrapped, since left-to-right
            // grouping already yields the left one. childIsLtr is always true here because
            // IsLeftToRightAssociative returns true.
            return rhsChild || !childIsLtr;
        }

        /// <summary>
        /// Determines whether the given child expression in a unary expression needs parentheses around it in the output string for correct operator precedence.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="child"></param>
        /// <returns></returns>
        private static bool ChildNeedsParens(UnaryExpression parent, Expression child)
        {
            var childBinary = child as BinaryExpression;
            var childUnary = child as UnaryExpression;

            int childPrecedence;

            if (childBinary != null)
                childPrecedence = GetOperatorPrecedence(childBinary.Operator);
            else if (childUnary != null)
                childPrecedence = GetOperatorPrecedence(childUnary.Operator);
            else
                return false;

            var parentPrecedence = GetOperatorPrecedence(parent.Operator);
            // Unlike the binary case, equal precedence also gets parentheses, so IS NULL under IS
            // NOT NULL prints as "(x IS NULL) IS NOT NULL".
            return childPrecedence >= parentPrecedence;
        }

        // All SQL operators are left-to-right associative.
        private static bool IsLeftToRightAssociative(Operator @operator)
        {
            // Ignores its argument; every operator reports true.
            return true;
        }

        private static bool IsAssociative(Operator @operator)
        {
            // Relies on the declaration order of Operator: an operator counts as associative when
            // its underlying value is no larger than NotEqualTo's.
            return (int)@operator <= (int)Operator.NotEqualTo;
        }

        /// <summary>
        /// Lower numbers bind tighter: comparisons and LIKE are 4, equality and ISA 5, AND 7 and OR
        /// 8. Any operator not listed throws ArgumentOutOfRangeException.
        /// </summary>
        private static int GetOperatorPrecedence(Operator @operator)
        {
            switch (@operator)
            {
                case Operator.LessThan:
                case Operator.GreaterThan:
                case Operator.LessThanOrEqualTo:
                case Operator.GreaterThanOrEqualTo:
                case Operator.Like:
                case Operator.NotLike:
                    return 4;
                case Operator.EqualTo:
                case Operator.NotEqualTo:
                case Operator.IsA:
                    return 5;
                case Operator.And:
                    return 7;
                case Operator.Or:
                    return 8;
                default:
                    throw new ArgumentOutOfRangeException("operator");
            }
        }

        /// <summary>
        /// Shares the scale of the binary overload so the two can be compared directly: NOT falls
        /// between ISA and AND, and the IS NULL forms bind tightest.
        /// </summary>
        private static int GetOperatorPrecedence(UnaryOperator @operator)
        {
            switch (@operator)
            {
                case UnaryOperator.Not:
                    return 6;
                case UnaryOperator.IsNull:
                case UnaryOperator.IsNotNull:
                    return 1;
                default:
                    throw new ArgumentOutOfRangeException("operator");
            }
        }
        #endregion

        #region Format helpers
        /// <summary>
        /// Writes a literal in query syntax. Values that match none of the typed branches fall
        /// through to invariant-culture text, so 1.5 prints as 1.5 even when the current culture
        /// uses a decimal comma.
        /// </summary>
        private void FormatConstant(object value)
        {
            // Both null and DBNull print as the NULL keyword.
            if (value == null || DBNull.Value.Equals(value))
                buffer.Append("NULL");
            else if (value is string || value is char)
            {
                var formattedValue = (string)ValteMex.Data.Utility.TypeHelper.ChangeType(value, TypeInformation.String);
                // Apostrophes are doubled inside the quotes, so O'Brien prints as 'O''Brien'.
                buffer.AppendFormat("'{0}'", formattedValue.Replace("'", "''"));
            }
            else if (value is DateTime)
            {
                var formattedValue = (DateTime)ValteMex.Data.Utility.TypeHelper.ChangeType(value, TypeInformation.DateTime);
                // DateTime text comes from DatabaseFunctions.ToDatabaseDateTimeString and is
                // wrapped in quotes.
                buffer.AppendFormat("'{0}'", DatabaseFunctions.ToDatabaseDateTimeString(formattedValue));
            }
            else if (value is bool)
            {
                var formattedValue = (bool)ValteMex.Data.Utility.TypeHelper.ChangeType(value, TypeInformation.Boolean);
                // Booleans are quoted using their default text, e.g. 'True'.
                buffer.AppendFormat("'{0}'", formattedValue);
            }
            else if (value is Guid)
            {
                var formattedValue = (Guid)ValteMex.Data.Utility.TypeHelper.ChangeType(value, TypeInformation.Guid);
                // Guids are quoted in their default string form.
                buffer.AppendFormat("'{0}'", formattedValue);
            }
            else
                buffer.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        private void FormatListClause<T>(IEnumerable<T> list, string clause, bool prependWithNewLine = true) where T : Expression
        {
            // A null list behaves like an empty one: neither the keyword nor any item is printed.
            if (list == null)
                return;
            var first = true;
            foreach (var d in list)
            {
                if (first)
                {
                    // format clause
                    first = false;
                    // The newline goes only before the keyword; passing false, as the ON list
                    // does, keeps the clause on the current line.
                    if (prependWithNewLine)
                        buffer.AppendLine();
                    buffer.Append(clause);
                }
                else
                {
                    buffer.Append(", ");
                }

                // Each item is printed by its own visit, after the keyword or after ", ".
                d.Accept(this);
            }
        }

        #endregion
        /// <summary>
        /// The shared output buffer that every Visit appends to, supplied by Print.
        /// </summary>
        private readonly StringBuilder buffer;

        /// <summary>
        /// True while a condition clause is printing, so any clause nested inside it is wrapped in
        /// parentheses.
        /// </summary>
        private bool putConditionClauseInParens = false;

        /// <summary>
        /// True while a condition subscription is printing; event expressions read it to choose
        /// CHANGED over CHANGES.
        /// </summary>
        private bool isConditionSubscriptionQuery = false;
    }
}
