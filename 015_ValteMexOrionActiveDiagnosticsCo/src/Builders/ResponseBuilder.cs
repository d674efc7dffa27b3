/*
 * Accumulates a text response in one StringBuilder: each Add call appends a formatted table or a
 * line of text and returns the same builder for chaining, and BuildResult returns everything
 * appended so far.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ValteMex.Orion.Common.TableFormatters;

namespace ValteMex.Orion.ActiveDiagnostics.Core.Builders
{
    public class ResponseBuilder 
    {
        private readonly StringBuilder _stringBuilder = new StringBuilder();

        public ResponseBuilder AddTable<T>(IEnumerable<T> dataToFormat, ITableFormatter<T> formatter, bool isLargeTable = false) where T : class, new()
        {
            _stringBuilder.Append(formatter.FormatTable(dataToFormat, true, isLargeTable));
            return this;
        }

        public ResponseBuilder AddText(string note)
        {   
            _stringBuilder.AppendLine(note);
            return this;
        }

        /// <summary>
        /// Literal braces in note must be doubled, as string.Format treats them as placeholders.
        /// </summary>
        public ResponseBuilder AddText(string note, params object[] args)
        {
            return AddText(string.Format(note, args));
        }

        public string BuildResult()
        {
            return _stringBuilder.ToString();
        }
    }
}
