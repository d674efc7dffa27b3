/*
 * Replaces every occurrence of a pattern in a string, ignoring case, for a three-argument Replace
 * query function. Evaluate evaluates input, pattern and replacement against the tuple and returns
 * DBNull if any of them is DBNull. Otherwise it casts each one to string and passes them to
 * CaseInsensitiveReplace.
 */
using System;
using System.Text;

namespace ValteMex.Data.Query.Expressions
{
    internal class ReplaceFunctionExpression : BaseFunctionExpression
    {
        public ReplaceFunctionExpression(IExpression inputExpression, IExpression patternExpression, IExpression replacementExpression)
            : base(FunctionExpressionType.Replace, Utility.TypeInformation.String, inputExpression, patternExpression, replacementExpression)
        {
            if (inputExpression == null)
                throw new ArgumentNullException("inputExpression");
            if (patternExpression == null)
                throw new ArgumentNullException("patternExpression");
            if (replacementExpression == null)
                throw new ArgumentNullException("replacementExpression");
        }

        public override string Name
        {
            get { return "Replace"; }
        }

        public override object Evaluate(IToople tuple)
        {
            object input = _argumentExpressions[0].Evaluate(tuple);
            object pattern = _argumentExpressions[1].Evaluate(tuple);
            object replacement = _argumentExpressions[2].Evaluate(tuple);

            if (input == DBNull.Value)
                return DBNull.Value;
            if (pattern == DBNull.Value)
                return DBNull.Value;
            if (replacement == DBNull.Value)
                return DBNull.Value;

            // A value that is not a string fails here with InvalidCastException.
            string inputString = (string)input;
            string patternString = (string)pattern;
            string replacementString = (string)replacement;

            return CaseInsensitiveReplace(inputString, patternString, replacementString);
        }

        private static string CaseInsensitiveReplace(string input, string pattern, string replacement)
        {
            // An empty pattern returns the input unchanged. Without this check, the loop would
            // keep finding a match at currentIndex and never advance.
            if (pattern.Length == 0)
                return input;

            var builder = new StringBuilder(input.Length);
            int currentIndex = 0;
            while (currentIndex < input.Length)
            {
                // Does an ordinal, case-insensitive search from currentIndex, and matches never
                // overlap; for example, "aaa" with pattern "aa" and replacement "b" gives "ba".
                int foundIndex = input.IndexOf(pattern, currentIndex, StringComparison.OrdinalIgnoreCase);
                if (foundIndex == -1)
                    break;

                builder.Append(input, currentIndex, foundIndex - currentIndex);
                builder.Append(replacement);
                currentIndex = foundIndex + pattern.Length;
            }

            // Copies the text after the last match; for example, "aXbxc" with pattern "x" and
            // replacement "-" appends "c" to "a-b-", giving "a-b-c". When a match ends the string,
            // nothing is appended.
            builder.Append(input, currentIndex, input.Length - currentIndex);
            return builder.ToString();
        }
    }
}
