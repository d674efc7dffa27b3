/*
 * Lists two extra expression node kinds, column and query, with fixed codes.
 */
using System.Linq.Expressions;

namespace ValteMex.InformationService.Linq.ExpressionDefinition
{
    public enum ExtendedExpressionType
    {
        Column = 1000,
        Query = 1001
    }
}
