using System;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;
using ValteMex.Data.Utility;
using ValteMex.Logging;
using ValteMex.Data;

namespace ValteMex.Data.Query.Expressions
{
    /// <summary>
    /// LIKE and NOT LIKE text comparision expression.
    /// </summary>
    internal class TextExpression : BinaryExpression, ITextExpression
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TextExpression"/> class.
        /// </summary>
        /// <param name="op">Text operator.</param>
        /// <param name="lhs">Left-hand side of the expression.</param>
        /// <param name="rhs">Right-hand side of the expression.</param>
        public TextExpression(TextOperator op, Expression lhs, Expression rhs)
            :base(ExpressionType.Text, lhs, rhs, TypeInformation.Boolean)
        {
            this.op = op;
        }

        /// <summary>
        /// Gets the like operator.
        /// </summary>
        /// <value>The like operator.</value>
        public TextOperator Operator
        {
            get {return this.op; }
        }

        /// <summary>
        /// Evaluates the expression.
        /// </summary>
        /// <param name="tuple">Input tuple.</param>
        /// <returns>Evaluated result.</returns>
        public override object Evaluate(IToople tuple)
        {
            object lhsValue = lhs.Evaluate(tuple);
            object rhsValue = rhs.Evaluate(tuple);

            // If either side is NULL, both LIKE and NOT LIKE return false, so NOT LIKE is not the
            // complement of LIKE for NULL operands.
            if (lhsValue == DBNull.Value || rhsValue == DBNull.Value) {
                return false;
            }

            switch (op) {
                case TextOperator.Like :
                    return this.EvaluateLike(lhsValue.ToString(), rhsValue.ToString());
                case TextOperator.NotLike :
                    return !this.EvaluateLike(lhsValue.ToString(), rhsValue.ToString());
                default :
                    throw new InvalidOperationException("unsupported expression");
            }
        }

        /// <summary>
        /// Evaluates the LIKE operator on two operands.
        /// </summary>
        /// <param name="value">Left-hand side operand.</param>
        /// <param name="pattern">Right-hand side operand.</param>
        /// <returns>Result of evaluating.</returns>
        private bool EvaluateLike(string value, string pattern)
        {
            Regex regex;
            // This per-instance one-entry cache skips the shared cache lookup when consecutive
            // rows use the same pattern. The field pair is not synchronized.
            if (pattern == this.lastPattern) {
                regex = this.lastRegex;
            } else {
                // Compiled regexes are shared across all instances through the static cache, keyed
                // by the raw LIKE pattern text.
                regex = patternCache.Lookup(pattern, MakeRegexForLikePattern);
                this.lastPattern = pattern;
                this.lastRegex = regex;
            }
            
            return regex.IsMatch(value);
        }

        /// <summary>
        /// Creates a regex object for a query LIKE pattern.
        /// </summary>
        /// <param name="pattern">LIKE pattern.</param>
        /// <returns>A Regex for the pattern.</returns>
        internal static Regex MakeRegexForLikePattern(string pattern)
        {
            StringBuilder sb = new StringBuilder();
            // The ^ and $ anchors make the whole value match the pattern, not just a substring of
            // it.
            sb.Append('^');

            for (int i = 0;  i < pattern.Length;  i++) {
                char ch = pattern[i];

                if (ch == '[') {
                    sb.Append('[');
                    // Bracket contents are copied verbatim up to the closing ], so regex syntax
                    // inside them, such as a range a-z or ^, keeps its regex meaning. An unclosed
                    // [ runs to the end of the pattern.
                    i++;

                    // skip till closing ]
                    for (;
                         i < pattern.Length  &&  pattern[i] != ']';
                         i++
                        )
                    {
                        sb.Append(pattern[i]);
                    }
                    sb.Append(']');
                } else if (ch == '%') {
                    // % matches any run of characters and _ matches exactly one. Without
                    // RegexOptions.Singleline, . does not match a newline.
                    sb.Append(".*");
                } else if (ch == '_') {
                    sb.Append('.');
                } else if (ch == '\\') {
					//Need to escape or it errors during parsing
                    sb.Append("\\\\");
                } else if (SpecialRegexChars.IndexOf(ch) > -1) {
                    // Regex metacharacters are escaped so they match literally. For example,
                    // "a.b%" becomes ^a\.b.*$.
                    sb.Append('\\');
                    sb.Append(ch);
                } else {
                    sb.Append(ch);
                }
            }
            sb.Append('$');

            // IgnoreCase makes LIKE case-insensitive. Without Multiline, ^ and $ anchor to the
            // whole value rather than to each line of it.
            return new Regex(
                sb.ToString(),
                RegexOptions.Compiled | RegexOptions.IgnoreCase
            );
        }

        /// <summary>
        /// Returns a string representation of the object.
        /// </summary>
        /// <returns>A string.</returns>
        public override string ToString()
        {
            // Indexing by the enum value assumes Like and NotLike map to 0 and 1, in the order of
            // operatorsSymbols.
            return string.Format("{0} {1} {2}", lhs.ToString(), operatorsSymbols[(int)op], rhs.ToString());
        }

        /// <summary>
        /// Type-safe Visitor.
        /// </summary>
        /// <typeparam name="T">Result type of visitor's Visit methods.</typeparam>
        /// <param name="visitor">Visitor.</param>
        /// <returns>Result of visitor's Visit method.</returns>
        [DebuggerStepThrough]
        public override T Accept<T>(IQueryExpressionVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// Visitor.
        /// </summary>
        /// <param name="visitor">Visitor.</param>
        [DebuggerStepThrough]
        public override void Accept(IQueryExpressionVisitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// Operator
        /// </summary>
        private TextOperator op;

        /// <summary>
        /// Supported operators.
        /// </summary>
        private static readonly string[] operatorsSymbols = new string[] {
            "LIKE",
            "NOT LIKE",
        };

        // Regular Expressions - operators that need to be escaped with a "\" in patterns
        const string SpecialRegexChars = @".$^{[(|)]}*+?\";

        /// <summary>
        /// A cache of compiled RegEx's for LIKE patterns, for re-use.
        /// </summary>
        static readonly ComputationCache<string,Regex> patternCache = new ComputationCache<string,Regex>();

        private Regex lastRegex;
        private string lastPattern;
    }
}
