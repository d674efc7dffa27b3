/*
 * Implements CharIndex with one-based positions. It searches the second argument for the first,
 * ignoring case, from an optional one-based start. It returns the match position, or 0 when there
 * is no match. Both values are turned into strings, and DBNull in any supplied argument yields
 * DBNull.
 */
using System;

using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
    internal class CharIndexFunctionExpression : BaseFunctionExpression
    {
        public CharIndexFunctionExpression(IExpression expressionToFind, IExpression expressionToSearch, IExpression startLocation)
            : base(FunctionExpressionType.CharIndex, TypeInformation.Int32, expressionToFind, expressionToSearch, startLocation)
        {
            if (expressionToFind == null)
            {
                throw new ArgumentNullException("expressionToFind");
            }

            if (expressionToSearch == null)
            {
                throw new ArgumentNullException("expressionToSearch");
            }

        }

        public override string Name
        {
            get
            {
                return "CharIndex";
            }
        }

        public override object Evaluate(IToople tuple)
        {
            var rawToFind = _argumentExpressions[0].Evaluate(tuple);
            var rawToSearch = _argumentExpressions[1].Evaluate(tuple);

            if (rawToFind == DBNull.Value)
            {
                return DBNull.Value;
            }

            if (rawToSearch == DBNull.Value)
            {
                return DBNull.Value;
            }

            var toFind = Convert.ToString(rawToFind);
            var toSearch = Convert.ToString(rawToSearch);
            var startLocation = 0;

            // The start argument is optional and may be null; in that case the default of 0
            // applies, which the helper treats like 1.
            if (_argumentExpressions[2] != null)
            {
                var rawStartLocation = _argumentExpressions[2].Evaluate(tuple);

                if (rawStartLocation == DBNull.Value)
                {
                    return DBNull.Value;
                }

                startLocation = Convert.ToInt32(rawStartLocation);
            }
            return CaseInsensitiveIndexOf(toFind, toSearch, startLocation);
        }

        private static int CaseInsensitiveIndexOf(string toFind, string toSearch, int startLocation)
        {
            // Converts the one-based start into a zero-based index clamped to 0..Length, e.g.
            // start 3 gives index 2 and start 0 or below gives 0; the upper clamp keeps IndexOf
            // from throwing past the end.
            var startIndex = Math.Min(toSearch.Length, Math.Max(0, startLocation - 1));
            // IndexOf returns -1 when nothing is found, so adding 1 gives 0, and a match at index
            // 2 becomes position 3; an empty toFind matches at startIndex.
            return toSearch.IndexOf(toFind, startIndex, StringComparison.OrdinalIgnoreCase) + 1;
        }
    }
}
