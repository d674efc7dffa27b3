/*
 * A schema context for parsing one source that keeps the source's path. Errors recorded through it
 * carry that path and, when available, the XML line and column. The MissingAttribute extension
 * reports a missing required attribute on an element through this context.
 */
using System.Xml.Linq;

namespace ValteMex.Data.Entity.SchemaModel
{
    internal class ParserContext : SchemaContext
    {
        private readonly string _path;

        /// <summary>
        /// The base takes its state from the other context, while the path is the one given here.
        /// </summary>
        public ParserContext(string path, ParserContext other)
            : base(other)
        {
            _path = path;
        }

        public ParserContext(string path)
        {
            _path = path;
        }

        /// <summary>
        /// With no path given, GetSourceLocation returns null and errors carry a null path.
        /// </summary>
        public ParserContext()
        {
        }

        internal void AddError(ErrorCode errorCode, SchemaErrorSeverity severity, System.Xml.IXmlLineInfo lineInfo, string message)
        {
            // The cast to object picks the overload below, so this method does not call itself.
            AddError(errorCode, severity, lineInfo, (object)message);
        }

        internal override string GetSourceLocation()
        {
            return _path;
        }

        internal void AddError(ErrorCode errorCode, SchemaErrorSeverity severity, System.Xml.IXmlLineInfo lineInfo, object message)
        {
            // Line and column stay 0 when the XML carries no line info, for example when it was
            // loaded without LoadOptions.SetLineInfo.
            var line = 0;
            var column = 0;

            if (lineInfo.HasLineInfo())
            {
                line = lineInfo.LineNumber;
                column = lineInfo.LinePosition;
            }

            AddError(errorCode, severity, _path, line, column, message);
        }
    }

    internal static class ParserContextExtensions
    {
        internal static void MissingAttribute(this ParserContext context, XElement element, string attrName)
        {
            context.AddError(ErrorCode.MissingAttribute, SchemaErrorSeverity.Error, element, Errors.MissingAttribute(attrName, element.Name.LocalName));
        }
    }
}
