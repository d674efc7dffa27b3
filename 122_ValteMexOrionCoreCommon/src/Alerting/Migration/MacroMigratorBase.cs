/*
 * Rewrites alert macros of the form ${...} in text using a replacement dictionary built from XML
 * rule files. Each macro is looked up first under an objectType-prefixed key and then under its
 * bare name. An old "X as Y" formatting form has its format carried into the new macro. Deprecated
 * macros become a notice with a help link. Old "-Previous" macros become previous-value entity
 * macros. Unknown macros are left unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

using System.Xml.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Orion.Core.Common.Strings;

namespace ValteMex.Orion.Core.Common.Alerting.Migration
{
    public class MacroMigratorBase
    {
        protected readonly Log log = new Log();
        private const string MacroPattern = "${{{0}}}";
        private const string MacroPatternWithFormatting = "{0};F={1}";
        /// <summary>
        /// Group 1 captures the text between the braces, including the spaces and dots that old
        /// formatted names use.
        /// </summary>
        private const string MacroRegexPattern = @"\${(\w+[?(\s*|\-*|\.*|\:*)\w+|\s)]*)}";
        private const string OldPreviousMacroRegexPattern = @"^([\w]+)-Previous$";
        private const string OldMacroFormatRegexPattern = @"^([\w]+\s)as(\s[\w]+)$";
        private const string MacroFormatRegexPattern = @"^(N=[\w]+;M=[\w]+)(;F=[\w]+)*$";
        private const string SwisEntityMacroParserPluginID = "SwisEntity";

        private readonly string fileSchemasDirectoryPath;
        private const string KeyWithObjectTypePattern = "{0}_{1}";

        private const int OldMacroNameValueIndex = 1;
        private const int PreviousMacroNameValueIndex = 1;
        private const int NewMacroNameValueIndex = 2;

        public MacroMigratorBase(string schemasPath)
        {
            this.fileSchemasDirectoryPath = schemasPath;
        }

        /// <summary>
        /// A null or empty text is returned as it is, without running the regex.
        /// </summary>
        protected string ReplaceMacro(string text, string objectType,
            Dictionary<string, Tuple<string, bool>> replacementDictionary)
        {
            if (!string.IsNullOrEmpty(text))
            {
                return Regex.Replace(text, MacroRegexPattern, (m =>
                {
                    string macroName = m.Groups[1].Value;

                    string macroFormat = string.Empty;
                    // For "Caption as Upper", macroName becomes "Caption" and macroFormat "Upper",
                    // after the captured spaces are trimmed.
                    Match itIsFormattedOldReplacementMacro = Regex.Match(macroName, OldMacroFormatRegexPattern,
                        RegexOptions.IgnoreCase);
                    if (itIsFormattedOldReplacementMacro.Success)
                    {
                        macroName = itIsFormattedOldReplacementMacro.Groups[OldMacroNameValueIndex].Value.Trim();
                        macroFormat = itIsFormattedOldReplacementMacro.Groups[NewMacroNameValueIndex].Value.Trim();
                    }

                    // Example: with objectType "Node", the key "Node_Caption" is tried first, then
                    // "Caption".
                    Tuple<string, bool> replacementValue = FindMacroReplacement(macroName, objectType, replacementDictionary);

                    if (replacementValue != null)
                    {
                        // A deprecated macro is replaced by a formatted resource message that
                        // takes the macro name and the help link, not by a new macro.
                        if (replacementValue.Item2)
                        {
                            return string.Format(Resources.LIBCODE_IT0_12, 
                                macroName, GetDeprecatedUrl());
                        }
                        // Continuing the example, the rule value "N=SwisEntity;M=Caption" with
                        // format "Upper" gives "${N=SwisEntity;M=Caption;F=Upper}".
                        return string.Format(MacroPattern, string.IsNullOrWhiteSpace(macroFormat)
                            ? replacementValue.Item1 : AppendFormat(replacementValue.Item1, macroFormat));
                    }

                    // Checked only when no rule matches the full name, so an explicit rule for a
                    // "-Previous" name wins.
                    Match itIsPreviousMacro = Regex.Match(macroName, OldPreviousMacroRegexPattern,
                        RegexOptions.IgnoreCase);
                    if (itIsPreviousMacro.Success)
                    {
                        string newPropertyName = itIsPreviousMacro.Groups[PreviousMacroNameValueIndex].Value;
                        Tuple<string, bool> replacementValueForOldPrevious =
                            FindMacroReplacement(newPropertyName, objectType, replacementDictionary);
                        if (replacementValueForOldPrevious != null)
                        {
                            // Takes the M= value from the matched rule, so "Status-Previous" with
                            // rule "N=SwisEntity;M=Status" uses "Status". Without a rule or an M=
                            // pair, the bare name is used.
                            Match propertyMatch = macrosPropertiesRegex.Matches(replacementValueForOldPrevious.Item1)
                                .Cast<Match>().FirstOrDefault(p => p.Groups["Key"].Value == "M");
                            if (propertyMatch != null)
                            {
                                newPropertyName = propertyMatch.Groups["Value"].Value;
                            }
                        }

                        return $"${{N={SwisEntityMacroParserPluginID};M={SwisConstants.GetPropertyPreviousValueName(newPropertyName)}}}";
                    }

                    // Rebuilds the original macro text, so unknown macros pass through unchanged.
                    return string.Format(MacroPattern, m.Groups[1].Value);
                }));
            }

            return text;
        }

        /// <summary>
        /// Returns null when neither the prefixed nor the bare key exists. A null objectType gives
        /// the prefixed key "_name".
        /// </summary>
        private Tuple<string, bool> FindMacroReplacement(string variableName, string objectType, 
            Dictionary<string, Tuple<string, bool>> replacementDictionary)
        {
            if (!replacementDictionary.TryGetValue(
                    string.Format(KeyWithObjectTypePattern, objectType, variableName), out var result)
                && !replacementDictionary.TryGetValue(variableName, out result))
            {
                return null;
            }

            return result;
        }

        private string AppendFormat(string macroFormat, string format)
        {
            // When the rule value has the simple N=...;M=... form, any ;F= parts it has are
            // dropped before the new format is added. Values that do not match, such as one with a
            // dotted member, are kept whole.
            var macroFormatMatch = Regex.Match(macroFormat, MacroFormatRegexPattern);
            return string.Format(MacroPatternWithFormatting,
                macroFormatMatch.Success ? macroFormatMatch.Groups[1].Value : macroFormat,
                format);
        }

        private static readonly Regex macrosPropertiesRegex =
            new Regex("(?<Key>[^=]+)(?:\\=)(?<Value>[^;]+)(?:\\;?)", RegexOptions.Compiled);

        /// <summary>
        /// Reads every file matching the pattern in the top level of the schemas folder. A missing
        /// folder throws here, outside the per-file handling.
        /// </summary>
        protected Dictionary<string, Tuple<string, bool>> ReadReplacementDictionary(string macroRulesFilesNamePattern)
        {
            IEnumerable<string> schemaFiles =
                Directory.EnumerateFiles(Path.Combine(new[] {fileSchemasDirectoryPath}), macroRulesFilesNamePattern);
            Dictionary<string, Tuple<string, bool>>
                replacementDictionary = new Dictionary<string, Tuple<string, bool>>(System.StringComparer
                    .InvariantCultureIgnoreCase);

            foreach (var schemaFile in schemaFiles)
            {
                // Each file is handled on its own, so a bad file is logged and skipped while
                // others still load. Entries added from it before the failure remain.
                try
                {
                    var schemaDocument = XDocument.Load(schemaFile);
                    if (schemaDocument.Root != null)
                        foreach (XElement replacement in
                            schemaDocument.Root.Elements(XName.Get("replacement")))
                        {
                            string objectType = null;
                            if (replacement.Attributes().Any(atr => atr.Name == XName.Get("objectType")))
                            {
                                objectType = replacement.Attribute(XName.Get("objectType")).Value;
                            }

                            // oldValue and newValue are required. A missing one throws, which ends
                            // the rest of that file. oldValue may list several names separated by
                            // semicolons, each mapped to the same new value.
                            string[] oldValues = replacement.Attribute(XName.Get("oldValue")).Value.Split(';');
                            string newValue = replacement.Attribute(XName.Get("newValue")).Value;
                            bool deprecated = false;

                            if (replacement.Attributes().Any(atr => atr.Name == XName.Get("isDeprecated")))
                            {
                                // bool.Parse accepts only true or false, in any case; any other
                                // text throws and skips the rest of the file.
                                deprecated = bool.Parse(replacement.Attribute(XName.Get("isDeprecated")).Value);
                            }

                            foreach (var oldValue in oldValues)
                            {
                                var key = !string.IsNullOrWhiteSpace(objectType) ?
                                    string.Format(KeyWithObjectTypePattern, objectType, oldValue) : oldValue;

                                // The first rule seen for a key wins, and later duplicates are
                                // only logged as warnings.
                                if (!replacementDictionary.Keys.Contains(key))
                                {
                                    replacementDictionary.Add(key, new Tuple<string, bool>(newValue, deprecated));
                                }
                                else
                                {
                                    log.WarnFormat(
                                        "Macro replacement skipped because macro replacement with key:{0} already" +
                                        " exists. New macro value was: {1}",
                                        key,
                                        newValue);
                                }
                            }
                        } 
                }
                catch (Exception e)
                {
                    log.Error("Error occurred during reading macro variable replacement values for alert action migration", e);
                }
            }

            return replacementDictionary;
        }

        /// <summary>
        /// Builds the help link shown for deprecated macros from the HelpServer web setting and the
        /// current help language.
        /// </summary>
        private string GetDeprecatedUrl()
        {
            string helpServer;
            try
            {
                helpServer = WebSettingsDAL.Get("HelpServer");
            }
            catch (Exception)
            {
                // Any failure reading the setting falls back to a fixed default server, so
                // building the deprecation notice does not fail here.
                helpServer = "https://www.docs.example";
            }

            var helpLanguage = Resources.CurrentHelpLanguage;
            return  $"{helpServer}/documentation/helpLoader.aspx?lang={helpLanguage}&topic=OrionCoreAG-DefunctAlertMacros.htm";
        }
    }
}
