/*
 * Expands ${name} macros in SQL command text by matching them, ignoring case, against the macros
 * of the current Context and replacing each with the text from that macro's formatting function.
 * Every call rebuilds the macro keys as escaped, upper-cased patterns and joins them into one
 * alternation regex. Translate maps each matched occurrence back to its macro. Static helpers
 * rewrite ${name} to @name_macro parameters and back.
 */
using ValteMex.Logging;
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ValteMex.Orion.Core.Reporting
{
    public class DataTableMacroProcessor : IDataTableMacroProcessor
    {
        public IMacroProcessorContext Context { get; set; }

        public DataTableMacroProcessor()
        {
            this.Context = MacroProcessingContextFactory.GetDefaultMacroProcessingContext(null, null);
        }

        /// <summary>
        /// Builds a macro's lookup key: "${name}" escaped for regex use, then upper-cased, so
        /// "${Region}" becomes \$\{REGION}. The match patterns and Translate's comparison both
        /// depend on this exact form.
        /// </summary>
        private string FormatInvariantKV(string macroName)
        {
            return Regex.Escape($"${{{macroName}}}").ToUpperInvariant();
        }

        public string[] MacroKeys => this.Context.Macros.Select(t => FormatInvariantKV(t.Name)).ToArray();

        /// <summary>
        /// Only macros whose value is a boxed DateTime are included, so SqlDateTime values are not.
        /// </summary>
        public string[] MacroDateTimeKeys => this.Context.Macros.Where(t => t.Value is DateTime).Select(t => FormatInvariantKV(t.Name)).ToArray();

        public string Translate(string key)
        {
            var result = key;
            // The matched text can differ in case from the macro name because of IgnoreCase.
            // Upper-casing before escaping gives the same string that FormatInvariantKV builds for
            // that name.
            string escapedKey = Regex.Escape(key.ToUpperInvariant());
            var macro = this.Context.Macros.FirstOrDefault(m => FormatInvariantKV(m.Name).Equals(escapedKey));

            // If no macro matches the key, or the macro has no formatting function, the matched
            // text is returned and stays in the output unchanged.
            if ((macro != null) && (macro.FormattingFunction != null))
            {
                result = macro.FormattingFunction(macro.Value);
            }

            return result;
        }

        public string ParseMacros(string commandText)
        {
            if (commandText == null)
                return commandText;

            StringBuilder buffer = new StringBuilder(commandText.Length * 2);
            int lastPos = 0;
            // All keys form one alternation, such as \$\{A}|\$\{B}, so a single pass finds every
            // macro occurrence in order.
            Regex regex = new Regex(String.Join("|", this.MacroKeys), RegexOptions.IgnoreCase | RegexOptions.Compiled);

            foreach (System.Text.RegularExpressions.Match m in regex.Matches(commandText))
            {
                if (m.Success)
                {
                    String replacement = this.Translate(m.Value);
                    // Copies the literal text between the previous match and this one. lastPos
                    // then moves past the match, so no text is copied twice.
                    buffer.Append(commandText.Substring(lastPos, m.Index - lastPos));
                    buffer.Append(replacement);
                    lastPos = m.Index + m.Length;
                }
            }

            if (lastPos < commandText.Length)
                buffer.Append(commandText.Substring(lastPos));

            var resultText = buffer.ToString();
            log.DebugFormat("DataTable macro source {0} \n\n processed result: {1}", commandText, resultText);
            return resultText;
        }

        public bool ContainsAnyDateTimeMacro(string commandText)
        {
            if (String.IsNullOrEmpty(commandText))
                return false;

            Regex regex = new Regex(String.Join("|", this.MacroDateTimeKeys), RegexOptions.IgnoreCase | RegexOptions.Compiled);

            return regex.IsMatch(commandText);
        }
        private static Log log = new Log();

        private static readonly Regex MacroRegex = new Regex(@"\${(?<macro>\w+)}", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public static string ConvertQueryMacrosToParams(string query)
        {
            // Rewrites each ${name} whose name is word characters into a placeholder, so ${Region}
            // becomes @Region_macro.
            return MacroRegex.Replace(query, match => $"@{match.Groups["macro"].Value}_macro");
        }

        private static readonly Regex ParamToMacroRegex = new Regex(@"@(?<macro>\w+)_macro", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public static string ConvertQueryParamsToMacros(string query)
        {
            // Reverses ConvertQueryMacrosToParams, turning @Region_macro back into ${Region}.
            return ParamToMacroRegex.Replace(query, match => string.Join(string.Empty, "${", match.Groups["macro"].Value, "}"));
        }
    }
}
