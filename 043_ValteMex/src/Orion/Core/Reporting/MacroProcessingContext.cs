/*
 * Holds a copy of the given macros in a list, plus static functions that render a value as SQL
 * literal text.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;

namespace ValteMex.Orion.Core.Reporting
{
	internal class MacroProcessingContext : IMacroProcessorContext
	{
		public IList<IMacroContext> Macros { get; private set; }

		public MacroProcessingContext(IEnumerable<IMacroContext> macroCtx)
		{
			this.Macros = new List<IMacroContext>();
			foreach (var macro in macroCtx)
			{
				this.Macros.Add(macro);
			}
		}

        public static string DefaultFormattingDateTime(object value)
        {
            // Quotes the sortable "s" pattern (yyyy-MM-ddTHH:mm:ss). A value that is not a
            // DateTime throws InvalidCastException.
            return "'"+((DateTime) value).ToString("s")+"'";
        }

        public static string DefaultFormattingSqlDateTime(object value)
        {
            // Value throws for SqlDateTime.Null, so only non-null values can be formatted.
            return "'"+((SqlDateTime) value).Value.ToString("s")+"'";
        }

        public static string DefaultFormattingString(object value)
        {
            // Null becomes the unquoted NULL keyword. Otherwise single quotes are doubled, so it's
            // becomes 'it''s'.
            if (value == null)
            {
                return "NULL";
            }

            return "'"+value.ToString().Replace("'", "''")+"'";
        }

        public static string DefaultFormattingValueTypes(object value)
        {
            // No quoting is added, and ToString follows the current culture.
            return value.ToString();
        }
    }
}
