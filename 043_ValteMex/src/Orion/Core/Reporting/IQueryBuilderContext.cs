using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Orion.Core.Reporting
{
    /// <summary>
    /// Holds context for converting a collection of <see cref="Expr"/> into a SQL string.
    /// </summary>
    public interface IQueryBuilderContext
    {
        void ProcessExpression(Expr e);
        /// <summary>
        /// Returns the name used in the query text for the given value.
        /// </summary>
        string CreateParameter(object value);
        void AppendLine();
        void AppendLine(string line);
        void Append(string text);
        void AppendFormat(string format, params object[] arguments);
    }
}
