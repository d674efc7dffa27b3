/*
 * Turns SWQL text into AST objects in two stages: an ANTLR lexer and parser build a generic tree,
 * then a tree walker converts that tree into a query or a logical expression.
 */
using Antlr.Runtime;
using Antlr.Runtime.Tree;
using ValteMex.Data.Query;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.SWQL.Lexer;
using ValteMex.Data.SWQL.Parser;
using ValteMex.Data.SWQL.ParseTree;

namespace ValteMex.Data.SWQL
{
    class SWQLParser : ISwqlParser
    {
        private static SWQLTreeWalker CreateTreeWalker(object parsedTree)
        {
            return new SWQLTreeWalker(new CommonTreeNodeStream(parsedTree as CommonTree));
        }

        internal static QueryExpr Parse(string query)
        {
            // The parser rule and the walker rule must match: statement() pairs with
            // selectStatement(), as logicalExpression() pairs with expression() below.
            var parser = CreateTreeWalker(GetParser(query).statement().Tree);
            return parser.selectStatement();
        }

        IQueryExpr ISwqlParser.Parse(string query)
        {
            return Parse(query);
        }

        ISwqlExpression ISwqlParser.ParseLogicalExpression(string expression)
        {
            var parser = CreateTreeWalker(GetParser(expression).logicalExpression().Tree);
            return parser.expression();
        }

        /// <summary>
        /// A new lexer, token stream and parser are built on every call, so no parser state carries
        /// over from one query to the next.
        /// </summary>
        private static Parser.SWQLParser GetParser(string query)
        {
            return new Parser.SWQLParser(new CommonTokenStream(new SWQLLexer(query)));
        }
    }
}
