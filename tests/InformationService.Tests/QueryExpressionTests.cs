using System;
using ValteMex.Data.Query.Expressions;
using ValteMex.Data.Utility;
using Xunit;

namespace InformationService.Tests
{
    // Expressions the engine evaluates on each row, built as the query compiler builds them.
    public class QueryExpressionTests
    {
        private static ScalarExpression<string> Text(string value) => new ScalarExpression<string>(value, TypeInformation.String);

        [Fact]
        public void DateTruncToSecondDropsMilliseconds()
        {
            var date = new ScalarExpression<DateTime>(new DateTime(2024, 5, 6, 7, 8, 9, 123), TypeInformation.DateTime);

            var result = new DateTruncFunctionExpression(Text("second"), date).Evaluate(null);

            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), result);
        }

        [Fact]
        public void SearchedCaseTakesElseWhenConditionIsNull()
        {
            var when = new SearchedCaseExpression.WhenClause(new ScalarExpression<DBNull>(DBNull.Value, TypeInformation.Boolean), Text("yes"));

            var result = new SearchedCaseExpression(new[] { when }, Text("no"), TypeInformation.String).Evaluate(null);

            Assert.Equal("no", result);
        }

        [Fact]
        public void LikeMatchesWholeValueNotOneOfItsLines()
        {
            var like = new TextExpression(TextOperator.Like, Text("first line\nabc"), Text("abc"));

            Assert.Equal(false, like.Evaluate(null));
        }

        [Fact]
        public void LengthComparesAsNumberWithTextFour()
        {
            var equal = new ComparisonExpression(ComparisonKind.Equal, new LengthFunctionExpression(Text("Beta")), Text("4"));

            Assert.Equal(true, equal.Evaluate(null));
        }
    }
}
