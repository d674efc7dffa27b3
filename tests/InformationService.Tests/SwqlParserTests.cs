using System.Collections.Generic;
using System.Linq;
using Antlr.Runtime;
using Antlr.Runtime.Tree;
using ValteMex.Data.Query.Processor;
using ValteMex.Data.SubscriptionSWQL;
using ValteMex.Data.SubscriptionSWQL.AST;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.SWQL.Lexer;
using ValteMex.Data.SWQL.Parser;
using Xunit;
using SwqlBinary = ValteMex.Data.SWQL.AST.BinaryExpression;

namespace InformationService.Tests
{
    public class SwqlParserTests
    {
        private static SelectStatement ParseSingle(string swql)
        {
            var query = (QueryExpr)ValteMex.Data.SWQL.ParseTree.ParseTreeFacade.MakeSwqlParser().Parse(swql);
            return query.SelectStatements.Single();
        }

        [Fact]
        public void QueryWithJoinWhereOrderByAndFunction_ParsesIntoAst()
        {
            var select = ParseSingle(
                "SELECT TOP 10 n.Caption AS Name, ToUpper(i.Name) FROM Orion.Nodes n " +
                "LEFT OUTER JOIN Orion.NPM.Interfaces AS i ON i.NodeID = n.NodeID " +
                "WHERE n.Status <> 1 AND n.Caption LIKE 'a%' ORDER BY n.Caption DESC");

            Assert.Equal(new[] { "n" }, select.FromClause.Sources.Select(s => s.Alias));
            var join = select.FromClause.Joins.Single();
            Assert.Equal(JoinType.Left, join.Type);
            Assert.Equal("i", join.Source.Alias);
            Assert.Equal(ExpressionKind.Equal, join.OnFragment.ExpressionKind);
            Assert.Equal(2, select.SelectClause.Columns.Count);
            Assert.Equal("Name", select.SelectClause.Columns[0].Alias);
            var function = Assert.IsType<FunctionCallExpression>(select.SelectClause.Columns[1].Expression);
            Assert.Equal("ToUpper", function.FunctionName);
            var where = Assert.IsType<SwqlBinary>(select.WhereClause.Expression);
            Assert.Equal(ExpressionKind.And, where.ExpressionKind);
            Assert.Equal(ExpressionKind.Like, where.Right.ExpressionKind);
            Assert.Equal(SortDirection.Descending, select.OrderBy.Columns.Single().SortDirection);
        }

        [Fact]
        public void InListBetweenIsNullAndSubQuery_ParseIntoTheirExpressions()
        {
            var select = ParseSingle(
                "SELECT COUNT(*) FROM Orion.Nodes n WHERE n.NodeID IN (1, 2) OR n.IP IS NULL " +
                "OR n.CPULoad BETWEEN 10 AND 20 OR n.NodeID IN (SELECT NodeID FROM Orion.Volumes) WITH NOLOCK");

            // The AST orders the operands of OR by itself, so each part is looked for on its own.
            string where = select.WhereClause.Expression.ToString();
            Assert.Contains("([n].[NodeID] IN (1, 2))", where);
            Assert.Contains("([n].[IP] IS NULL)", where);
            Assert.Contains("((10 <= [n].[CPULoad]) AND ([n].[CPULoad] <= 20))", where);
            Assert.Contains("([n].[NodeID] IN (SELECT [NodeID]", where);
            Assert.Equal(4, where.Split(new[] { " OR " }, System.StringSplitOptions.None).Length);
        }

        [Fact]
        public void TreeWalker_KeepsEveryTopLevelQuery()
        {
            var tree = new CommonTree();
            foreach (var swql in new[] { "SELECT A FROM Orion.Nodes", "SELECT B FROM Orion.Volumes" })
                tree.AddChild((ITree)((ITree)new ValteMex.Data.SWQL.Parser.SWQLParser(new CommonTokenStream(new SWQLLexer(swql))).statement().Tree).GetChild(0));

            var query = new SWQLTreeWalker(new CommonTreeNodeStream(tree)).selectStatement();

            Assert.Equal(new[] { "[Orion].[Nodes]", "[Orion].[Volumes]" },
                query.SelectStatements.Select(s => s.ToString().Split(new[] { "FROM " }, System.StringSplitOptions.None)[1]));
        }

        [Fact]
        public void WhereClauseSubqueryStripper_RemovesSubqueryUnderAnAndInsideOr()
        {
            var select = ParseSingle("SELECT n.NodeID FROM Orion.Nodes n " +
                "WHERE (n.Status = 1 AND n.NodeID IN (SELECT NodeID FROM Orion.Volumes)) OR n.Caption = 'a'");

            string where = WhereClauseSubqueryStripper.Strip(select.WhereClause).Expression.ToString();

            Assert.DoesNotContain("SELECT", where);
            Assert.Contains("[n].[Status]", where);
            Assert.Contains("[n].[Caption]", where);
        }

        [Fact]
        public void WhereClauseSubqueryStripper_RemovesInListWithASubqueryAmongItsValues()
        {
            var select = ParseSingle("SELECT n.NodeID FROM Orion.Nodes n " +
                "WHERE n.Status = 1 AND n.NodeID IN (1, (SELECT TOP 1 NodeID FROM Orion.Volumes))");

            string where = WhereClauseSubqueryStripper.Strip(select.WhereClause).Expression.ToString();

            Assert.Equal("([n].[Status] = 1)", where);
        }

        [Fact]
        public void MalformedQuery_IsRefusedWithSyntaxError()
        {
            Assert.Throws<SWQLSyntaxException>(() => ParseSingle("SELECT NodeID FROM Orion.Nodes WHERE NodeID = = 1"));
        }

        [Fact]
        public void SwqlEmittedByLinq_Parses()
        {
            // The text LinqToSwqlTests.WhereOrderBySelect_TranslatesToSwql gets from the LINQ provider.
            var select = ParseSingle("SELECT t0.EventType,t0.Name\nFROM Orion.EventTypes AS t0\nWHERE (t0.EventType > @p0)\nORDER BY t0.Name DESC");

            Assert.Equal("t0", select.FromClause.Sources.Single().Alias);
            Assert.Equal(ExpressionKind.GreaterThan, select.WhereClause.Expression.ExpressionKind);
            Assert.Equal(SortDirection.Descending, select.OrderBy.Columns.Single().SortDirection);
        }

        [Fact]
        public void SubscriptionCondition_EvaluatesAgainstProperties()
        {
            var query = (ConditionSubscriptionQuery)SubscriptionSWQLParser.Parse(
                "SUBSCRIBE ON Orion.Nodes N WHERE N.Status = 2 AND N.Caption LIKE 'core%'");
            var properties = new Dictionary<string, object> { { "N.Status", 2 }, { "N.Caption", "core-1" } };

            Assert.True(ConditionEvaluator.Evaluate(query.ConditionClause.Filter, properties, null, null));
        }

        [Theory]
        [InlineData("core", false)]
        [InlineData("core-_", true)]
        public void SubscriptionLike_MatchesTheWholeText(string pattern, bool expected)
        {
            var query = (ConditionSubscriptionQuery)SubscriptionSWQLParser.Parse(
                "SUBSCRIBE ON Orion.Nodes N WHERE N.Caption LIKE '" + pattern + "'");
            var properties = new Dictionary<string, object> { { "N.Caption", "core-1" } };

            Assert.Equal(expected, ConditionEvaluator.Evaluate(query.ConditionClause.Filter, properties, null, null));
        }

        [Fact]
        public void SwisUri_QuotedValueKeepsAnEscapedQuoteBeforeASlash()
        {
            var uri = ValteMex.Data.Utility.SwisUri.Parse("swis://host/Orion/Orion.Nodes/Caption=\"a\"\"/b\",NodeID=1");

            Assert.Equal("a\"/b", uri.Filter["Caption"].Value);
            Assert.Equal("1", uri.Filter["NodeID"].Value);
        }

        [Theory]
        [InlineData("SUBSCRIBE ON Test.Item I WHERE Name = 'a'", null)]
        [InlineData("SUBSCRIBE ON Test.Item I WHERE Missing = 'a'", "Entity Test.Item does not have property Missing.")]
        [InlineData("SUBSCRIBE ON Test.Missing M WHERE Name = 'a'", "Entity Test.Missing does not exists.")]
        public void SubscriptionValidator_ChecksQueryAgainstSchema(string subscription, string error)
        {
            var query = SubscriptionSWQLParser.Parse(subscription);
            var schema = QueryProcessorTests.LoadSchema();

            if (error == null)
                SubscriptionValidator.Validate(query, schema);
            else
                Assert.Equal(error, Assert.Throws<InvalidSubscriptionQueryException>(() => SubscriptionValidator.Validate(query, schema)).Message);
        }

        [Fact]
        public void SubscriptionValidator_LogOnlyModeGoesOnPastAMissingEntity()
        {
            var query = SubscriptionSWQLParser.Parse("SUBSCRIBE CHANGES TO Test.Missing WHEN Name = 'a'");

            // Log-only: the missing entity is logged, not thrown, and the property is not checked against it.
            SubscriptionValidator.Validate(query, QueryProcessorTests.LoadSchema(), true);
        }

        [Fact]
        public void MalformedSubscription_IsRefused()
        {
            var error = Assert.Throws<ValteMex.Data.Query.ParserException>(() => SubscriptionSWQLParser.Parse("SUBSCRIBE ON WHERE"));

            Assert.Equal("Syntax error at line 1:14", error.Message);
        }
    }
}
