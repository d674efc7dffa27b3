using ValteMex.Data.SubscriptionSWQL.AST;
using ValteMex.Data.SubscriptionSWQL.Parser;
using ValteMex.Data.SWQL.AntlrSupport;

using Antlr.Runtime;
using Antlr.Runtime.Tree;


namespace ValteMex.Data.SubscriptionSWQL
{
    /// <summary>
    /// Superset of <see cref="SWQLParser"/>, see <see cref="AST"/>
    /// </summary>
    /// <example>
    /// SELECT propertyA, propertyB
    ///  FROM Entity as En
    ///   JOIN Another ON Anothe.Fk == En.Pk
    ///   WITHIN (0:0:0:0.5, 0:0:0:1)
    ///  WHERE isURI(Anothe.uri)
    ///     AND propertyA LIKE '%Value%'
    ///     AND (Anothe.TimeStamp - En.TimeStamp) &lt; 0:0:0:10
    ///  ORDER BY ProperyA, ProperyB
    /// </example>
    public static class SubscriptionSWQLParser
    {
        /// <summary>
        /// Parses a SWQL text query, producing an AST
        /// </summary>
        /// <param name="query">The query to parse</param>
        /// <returns></returns>
        public static SubscriptionQuery Parse(string query)
        {
            var parser = GetParser(query);
            // The text is parsed into an ANTLR tree first, and a tree walker then builds the typed
            // AST from that tree. Both steps must use the same grammar.
            var tree = parser.subscription().Tree as CommonTree;

            var commonTreeNodeStream = new CommonTreeNodeStream(tree);

            var sqt = new SWQLSubTreeWalker(commonTreeNodeStream);
            var subscription = sqt.subscription();
            return subscription;
        }

        private static SWQLSubParser GetParser(string query)
        {
            // The case-insensitive stream lets keywords match in any letter case.
            var parser = new SWQLSubParser(
                new CommonTokenStream(
                new SWQLSubLexer(
                    new CaseInsensitiveStringStream(query))));
            return parser;
        }
    }
}
