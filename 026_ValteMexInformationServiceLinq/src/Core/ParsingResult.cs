/*
 * Carries the generated SWQL query with its parameters, together with the lambda that projects
 * each read row.
 */
using System.Linq.Expressions;
using ValteMex.InformationService.Linq.SWQL;

namespace ValteMex.InformationService.Linq.Core
{
    public class ParsingResult
    {
        public QueryStringWithParams Query { get; set; }

        public LambdaExpression Projector { get; set; }
    }
}
