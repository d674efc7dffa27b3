/*
 * Expands macros written as ${N=plugin;M=property;F=format} inside text. Each pass finds the
 * macros with regular expressions and groups them by plugin ID. The matching plugin supplies the
 * values, a data formatter formats them, and the exact macro text is replaced with the result.
 * ParseMacros repeats passes until the text stops changing, keeping a list of attachments between
 * passes to catch values that lead back to themselves, and then hands the text to an optional
 * legacy parser. The same resolve path also builds macro picker entries: definitions from every
 * plugin get default formatters, preview values, favourite flags and the list of formatters that
 * apply. Context is shared mutable state; GetMacroPickerDefinition overwrites it and ResolveMacros
 * passes it to every plugin.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Orion.Core.Common.i18n;
using ValteMex.Orion.Core.Common.Swis;
using ValteMex.Orion.Core.Models.Interfaces;
using ValteMex.Orion.Core.Models.MacroParsing;
using IMacroParserPlugin = ValteMex.Orion.Core.Models.Interfaces.IMacroParserPlugin;
using ValteMex.Orion.Core.Common.Strings;

namespace ValteMex.Orion.Core.Common.MacroParsing
{
    public class MacroParser : IMacroParser, IDisposable
    {
        /// <summary>
        /// Matches "${", then checks ahead that a "}" comes before any further "{", then lazily
        /// takes everything up to the first "}". For "${a${N=P;M=X}}" the check fails at the outer
        /// "${" and succeeds at the inner one, so only "${N=P;M=X}" matches.
        /// </summary>
        private static readonly Regex macroFinderRegex = new Regex(@"\$\{(?=[^\{]*\})(.|\n|\r|\r\n)*?\}", RegexOptions.Compiled);
        /// <summary>
        /// Splits a macro body into Key=Value pairs separated by optional semicolons.
        /// "N=SwisEntity;M=Caption" yields N→SwisEntity and M→Caption. A value can never contain
        /// ";".
        /// </summary>
        private static readonly Regex macrosPropertiesRegex = new Regex(@"(?<Key>[^=]+)(?:\=)(?<Value>[^;]+)(?:\;?)", RegexOptions.Compiled);
        /// <summary>
        /// Matches a repeat block "&lt;&lt;&lt;...&gt;&gt;&gt;" lazily; (\s|\S) lets the block span
        /// line breaks.
        /// </summary>
        private static readonly Regex macroRepeatFinderRegex = new Regex(@"<<<(\s|\S)+?>>>", RegexOptions.Compiled);
        /// <summary>
        /// Rebuilds the literal macro text for string replacement, with doubled braces as
        /// string.Format escapes. Replacement is a plain text match, so a macro whose keys are
        /// written in another order or with extra spaces is found and resolved but not substituted.
        /// </summary>
        private const string Pattern = "${{N={0};M={1};F={2}}}";
        public const string PatternWithoutFormat = "${{N={0};M={1}}}";

        /// <summary>
        /// Shared by every plugin during resolution and read by ReplaceMacros for the output
        /// content type; GetMacroPickerDefinition replaces it with the caller's context.
        /// </summary>
        public MacroContext Context { get; set; }

        private readonly IMacroParserPluginsProvider provider;
        private readonly IDataFormatterProvider dataFormatterProvider;
        private readonly IInformationServiceProxyCreator proxyCreator;
        private readonly Log log;

        /// <summary>
        /// Optional; when set it runs once on the fully expanded text at the end of ParseMacros.
        /// </summary>
        public ILegacyMacroParser LegacyMacroParser { get; set; }

        /// <summary>
        /// Asked of the provider again on every access rather than cached.
        /// </summary>
        public IEnumerable<IMacroParserPlugin> AvailableMacroParserPlugins => provider.GetPlugins();

        /// <summary>
        /// Initializes a new instance of the <see cref="MacroParser"/> class with default configured MacroParserPlugins and DataFormatters
        /// </summary>
        public MacroParser()
            : this(MEFMacroParserPluginsProvider.Instance, MEFDataFormatterProvider.Instance, new SwisConnectionProxyCreator(() => new SwisConnectionProxyFactory(true).CreateConnection()))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MacroParser"/> class with configured <see cref="IMacroParserPluginsProvider"/> and <see cref="IDataFormatterProvider"/>
        /// </summary>
        /// <param name="macroParserProvider">MacroParserPlugin provider instance</param>
        /// <param name="formatterProvider">DataFormatters provider instance</param>
        /// <param name="proxyCreator">InformationService proxy creator instance</param>
        /// <exception cref="ArgumentNullException"><paramref name="macroParserProvider"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="formatterProvider"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="proxyCreator"/> is <see langword="null"/>.</exception>
        public MacroParser(IMacroParserPluginsProvider macroParserProvider, IDataFormatterProvider formatterProvider, IInformationServiceProxyCreator proxyCreator)
        {
            if (macroParserProvider == null)
            {
                throw new ArgumentNullException("macroParserProvider");
            }

            if (formatterProvider == null)
            {
                throw new ArgumentNullException("formatterProvider");
            }

            if (proxyCreator == null)
            {
                throw new ArgumentNullException("proxyCreator");
            }

            this.provider = macroParserProvider;
            this.dataFormatterProvider = formatterProvider;
            this.proxyCreator = proxyCreator;
            // Starts with an empty context so ResolveMacros and ReplaceMacros can read context
            // data before a caller assigns one.
            this.Context = new MacroContext();
            this.log = new ValteMex.Logging.Log();
        }

        /// <summary>
        /// Null, empty or whitespace input is returned unchanged. Otherwise passes repeat so that
        /// macros inside resolved values are expanded on the next pass. The loop stops when a pass
        /// recognises no macros, when it fails, or when its output equals its input, which also
        /// ends a macro that keeps yielding the same text. The attachment list lives across passes
        /// so DetectRecursiveMacros can follow chains of values.
        /// </summary>
        public string ParseMacros(string messageWithMacros)
        {
            if (string.IsNullOrWhiteSpace(messageWithMacros)) return messageWithMacros;

            var macroAttachmentses = new List<MacroAttachment>();

            string parsedMessage;
            while (TryParseMacros(messageWithMacros, macroAttachmentses, out parsedMessage))
            {
                // Ordinal comparison: a pass that only changes letter case still counts as
                // progress.
                if (messageWithMacros.Equals(parsedMessage, StringComparison.Ordinal))
                    break;

                messageWithMacros = parsedMessage;
            }
            // parsedMessage is always assigned by TryParseMacros, including on the last, failing
            // pass, so this returns the most recent text.
            var macro = LegacyMacroParser;
            return macro == null ? parsedMessage : macro.ParseMacros(parsedMessage);
        }

        /// <summary>
        /// Performs one expansion pass. Returns true only when at least one well-formed macro was
        /// recognised. On any exception it logs, returns false and hands back the input unchanged,
        /// which ends the loop in ParseMacros.
        /// </summary>
        private bool TryParseMacros(string messageWithMacros, List<MacroAttachment> macroAttachmentses, out string message)
        {
            try
            {
                var macroVariables = FindMacroVariables(messageWithMacros);

                var resolvedMacros = ResolveMacros(macroVariables);

                // Must run before substitution, because it rewrites the values of results that
                // would bring their own macro back into the text.
                DetectRecursiveMacros(resolvedMacros, macroAttachmentses);

                var currentResult = messageWithMacros;

                // Inside each repeat block the markers are stripped and ProcessMacros runs, so a
                // plugin with results at several GlobalLevels repeats only the block. Macros
                // outside the blocks are then replaced with all results in sequence, without
                // duplication. TrimStart and TrimEnd remove every leading '<' and trailing '>',
                // not just three.
                if (macroRepeatFinderRegex.IsMatch(messageWithMacros))
                {
                    currentResult = macroRepeatFinderRegex.Replace(currentResult, match =>
                                                                     ProcessMacros(
                                                                         match.Value.TrimStart(new[] { '<' })
                                                                         .TrimEnd(new[] { '>' }), resolvedMacros));

                    message = resolvedMacros.Aggregate(currentResult, (current, result) => ReplaceMacros(current, result.Key, result.Value));

                }
                else
                {
                    message = ProcessMacros(currentResult, resolvedMacros);
                }
                // Counts plugin groups, not individual macros; an unknown plugin still counts, so
                // its text may be re-examined until output stops changing.
                return macroVariables.Count > 0;
            }
            catch (Exception exc)
            {
                log.Error($"Couldn't parse message with macros ({messageWithMacros})", exc);
            }

            message = messageWithMacros;
            return false;
        }

        /// <summary>
        /// Groups recognised macros by their N value, keeping duplicates. A macro used twice gives
        /// two entries in the same list. Matches without both N and M are dropped.
        /// </summary>
        private Dictionary<string, IEnumerable<MacroVariable>> FindMacroVariables(string messageWithMacros)
        {
            var result = new Dictionary<string, IEnumerable<MacroVariable>>();

            foreach (Match macroFormat in macroFinderRegex.Matches(messageWithMacros))
            {
                KeyValuePair<string, MacroVariable> macroVariable;
                if (TryGetVariable(macroFormat.Value, out macroVariable))
                {
                    if (!result.ContainsKey(macroVariable.Key))
                        result[macroVariable.Key] = new List<MacroVariable>();

                    ((List<MacroVariable>)result[macroVariable.Key]).Add(macroVariable.Value);
                }
            }

            return result;
        }

        /// <summary>
        /// Guards against values that lead back to themselves. A value containing its own plugin
        /// and property is a direct loop. Otherwise every macro inside a value becomes an
        /// attachment linked to the attachment from the previous pass with the same name and
        /// plugin. Whether an attachment closes a loop is decided by CanMacroBeRecursive on the
        /// attachments already held. Values judged recursive are replaced with a resource text. At
        /// the end the list holds only the attachments from this pass.
        /// </summary>
        private void DetectRecursiveMacros(Dictionary<string, IEnumerable<MacroResult>> resolvedMacros, List<MacroAttachment> macroAttachmentses)
        {
            var newList = new List<MacroAttachment>();

            foreach (var contextRelatedMacroresults in resolvedMacros)
            {
                foreach (var macroResult in contextRelatedMacroresults.Value)
                {
                    var containedVariables = FindMacroVariables(macroResult.PropertyValue);
                    if (containedVariables.ContainsKey(contextRelatedMacroresults.Key) &&
                        containedVariables[contextRelatedMacroresults.Key]
                            .Where(r => r.PropertyName == macroResult.PropertyName)
                            .ToList()
                            .Any())
                    {
                        // The break leaves the loop over this plugin's results, so the remaining
                        // results of the same plugin are not checked in this pass.
                        macroResult.PropertyValue = Resources.LIBCODE_IT0_17; //Macro is simply recursive
                        break;
                    }


                    var macroonemoresultList = new List<MacroAttachment>();

                    var breakAll = false;

                    foreach (var contextRelatedMacroVariables in containedVariables)
                    {
                        // continue rather than break: the remaining plugin groups are skipped one
                        // by one once a loop was found.
                        if (breakAll) continue;
                        foreach (var containedMacroDefinition in contextRelatedMacroVariables.Value)
                        {
                            var attachment = new MacroAttachment
                            {
                                MacroContext = contextRelatedMacroVariables.Key,
                                MacroName = containedMacroDefinition.PropertyName
                            };

                            if (macroAttachmentses.Any(ma => ma.CanMacroBeRecursive(attachment)))
                            {
                                macroResult.PropertyValue = Resources.LIBCODE_IT0_17;
                                // Drops the attachments already gathered for this value, since the
                                // value itself was replaced.
                                macroonemoresultList.Clear();
                                breakAll = true;
                                break;
                            }

                            // Links the new attachment to the attachment that produced this value
                            // on the previous pass; on the first pass the list is empty and the
                            // parent is null.
                            var parent = macroAttachmentses.FirstOrDefault(m => m.MacroName == macroResult.PropertyName && m.MacroContext == contextRelatedMacroresults.Key);

                            attachment.Parrent = parent;
                            macroonemoresultList.Add(attachment);
                        }
                    }
                    newList.AddRange(macroonemoresultList);
                }
            }

            macroAttachmentses.Clear();
            macroAttachmentses.AddRange(newList);
        }

        /// <summary>
        /// Replaces each plugin's macros in turn. When a plugin's results span more than one
        /// GlobalLevel, the whole current text is rendered once per level and the copies are joined
        /// with Environment.NewLine. For example, "Up: ${N=P;M=X}" with results "a" at level 1 and
        /// "b" at level 2 becomes "Up: a", a line break, "Up: b". Later plugins then replace in
        /// every copy.
        /// </summary>
        internal string ProcessMacros(string text, Dictionary<string, IEnumerable<MacroResult>> macroVariables)
        {
            foreach (var resolvedMacro in macroVariables)
            {
                var grouped =
                    resolvedMacro.Value.GroupBy(m => m.GlobalLevel).Select(grp => grp.ToList()).ToList();

                text = (grouped.Count > 1
                   ? string.Join(Environment.NewLine,
                                 grouped.Select(groupedMacros => ReplaceMacros(text, resolvedMacro.Key, groupedMacros)))
                   : ReplaceMacros(text, resolvedMacro.Key, resolvedMacro.Value));

            }

            return text;
        }

        /// <summary>
        /// Builds one formatted result list per plugin key. Lookup of the plugin is
        /// case-insensitive, and an unknown plugin is logged and skipped, leaving its macros in the
        /// text. With preview false, plugins are not asked for values and an empty list is
        /// formatted instead.
        /// </summary>
        private Dictionary<string, IEnumerable<MacroResult>> ResolveMacros(Dictionary<string, IEnumerable<MacroVariable>> macroVariables, List<MacroDefinition> avaibleMacroDefinitions = null, bool preview = true)
        {
            var resolvedMacros = new Dictionary<string, IEnumerable<MacroResult>>();

            AlertingContext alertingContextData = this.Context.GetData<AlertingContext>();
            // A missing alerting context counts as a non-global alert.
            bool isGlobalAlert = alertingContextData != null ? alertingContextData.IsGlobalAlert : false;

            using (LocaleThreadState.EnsurePrimaryLocale())
            {
                foreach (var variable in macroVariables)
                {
                    // For global alerts, SwisEntity macros are answered by the plugin with ID
                    // "ContextCollection". The result is still stored under "SwisEntity", so
                    // ReplaceMacros rebuilds the macro text the user wrote.
                    var plugin =
                        AvailableMacroParserPlugins.FirstOrDefault(
                            p => p.PluginID.Equals(isGlobalAlert && variable.Key.Equals("SwisEntity") ? "ContextCollection" : variable.Key, StringComparison.OrdinalIgnoreCase));

                    if (plugin == null)
                    {
                        this.log.InfoFormat("Couldn't find plugin with pluginID: {0}", variable.Key);
                        continue;
                    }

                    // Every plugin receives the same context object, so AvaibleDefinitions is set
                    // just for this call and cleared afterwards.
                    plugin.Context = this.Context;
                    plugin.Context.AvaibleDefinitions = avaibleMacroDefinitions;
                    resolvedMacros[variable.Key] = preview
                        ? this.FormatMacroResults(plugin.ResolveMacros(variable.Value), plugin, avaibleMacroDefinitions)
                        : this.FormatMacroResults(new List<MacroResult>(), plugin, avaibleMacroDefinitions);
                    plugin.Context.AvaibleDefinitions = null;
                }
            }
            return resolvedMacros;
        }

        /// <summary>
        /// Formats the results in place and returns the same sequence. OriginalValue keeps the raw
        /// value first. A formatter is applied only when the property has a definition. The order
        /// is: the macro's own F formatter, then the definition's default formatter, then the
        /// formatter mapped from ApplicationType, and otherwise units appended when defined.
        /// Results without a definition keep their raw value, and formatter errors are logged with
        /// the value left as it was.
        /// </summary>
        private IEnumerable<MacroResult> FormatMacroResults(IEnumerable<MacroResult> results, IMacroParserPlugin plugin, IEnumerable<MacroDefinition> avaibleMacroDefinitions = null)
        {
            var dataFormatters = dataFormatterProvider.GetDataFormatters();
            var macros = avaibleMacroDefinitions ?? plugin.GetAvailableMacroVariables(Context);

            foreach (MacroResult result in results)
            {
                IDataFormatter dataFormatter = dataFormatters.FirstOrDefault(f => f.ID.Equals(result.Format, StringComparison.OrdinalIgnoreCase));
                MacroDefinition macroDefinition =
                    macros.FirstOrDefault(d => d.ID.Equals(result.PropertyName, StringComparison.OrdinalIgnoreCase));

                result.OriginalValue = result.PropertyValue;

                if (macroDefinition != null)
                {
                    //Data previously stored only defaultFormatter for booleans, with the introduction of ApplicationType we choose the more concrete as default
                    if (string.IsNullOrEmpty(macroDefinition.ApplicationType) && macroDefinition.OutputDataType.Equals("Boolean", StringComparison.OrdinalIgnoreCase))
                    {
                        // Changes the definition object itself. This matters for the
                        // ApplicationType branch below, which is reached only when neither the
                        // macro nor the default formatter names a formatter that exists.
                        macroDefinition.ApplicationType = "Core.TrueFalse";
                    }

                    dataFormatter = dataFormatter ??
                                     dataFormatters.FirstOrDefault(
                                         f => f.ID.Equals(macroDefinition.DefaultFormatter, StringComparison.OrdinalIgnoreCase));

                    if (dataFormatter != null)
                    {
                        try
                        {
                            result.PropertyValue = dataFormatter.Evaluate(macroDefinition.OutputDataType, result.PropertyValue);
                        }
                        catch (Exception exc)
                        {
                            string errorMsg = string.Format("Couldn't format value {0} macros: {1} plugin : {2} data type: {3} formatter: {4}", result.PropertyValue, result.PropertyName, plugin.PluginID, macroDefinition.OutputDataType, dataFormatter.ID);
                            log.Error(errorMsg, exc);
                        }
                    }
                    else if(!string.IsNullOrEmpty(macroDefinition.ApplicationType))
                    {
                        IDataFormatter applicationTypeBasedDataFormatter = dataFormatters.FirstOrDefault(
                            f => f.ID.Equals(ApplicationTypeToDataFormatterMapper.Instance.GetFormatterId(macroDefinition.ApplicationType), StringComparison.OrdinalIgnoreCase));

                        if (applicationTypeBasedDataFormatter != null)
                        {
                            try
                            {
                                result.PropertyValue = applicationTypeBasedDataFormatter.Evaluate(macroDefinition.OutputDataType, result.PropertyValue);
                            }
                            catch (Exception exc)
                            {
                                string errorMsg = string.Format("Couldn't format value {0} macros: {1} plugin : {2} data type: {3} formatter: {4}", result.PropertyValue, result.PropertyName, plugin.PluginID, macroDefinition.OutputDataType, applicationTypeBasedDataFormatter.ID);
                                log.Error(errorMsg, exc);
                            }
                        }
                    }
                    else if (!string.IsNullOrWhiteSpace(macroDefinition.Units))
                    {
                        // Reached only with no formatter found and no ApplicationType; units are
                        // combined with the value through a resource format string.
                        result.PropertyValue = string.Format(Resources.LIBCODE_AB0_9, result.PropertyValue, macroDefinition.Units);
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Replaces every occurrence of the rebuilt macro text for each result. For plugin
        /// "SwisEntity", property "Caption" and no format, the search text is
        /// "${N=SwisEntity;M=Caption}". Values are JSON-escaped when the context asks for JSON
        /// output.
        /// </summary>
        private string ReplaceMacros(string text, string pluginId, IEnumerable<MacroResult> values)
        {
            var outputConfigurationData = Context.GetData<OutputConfigurationContext>();
            var encodeJSON = outputConfigurationData != null && (outputConfigurationData.ContentType == OutputContentType.Json);

            return values.Aggregate(text, (current, value) => current.Replace(
                string.Format(string.IsNullOrEmpty(value.Format) ? PatternWithoutFormat : Pattern, pluginId, value.PropertyName, value.Format),
                encodeJSON ? JsonEscape(value.PropertyValue) : value.PropertyValue));
        }

        private string JsonEscape(string value)
        {
            return Regex.Replace(value.Replace("\\", "\\\\").Replace("\"", "\\\""), @"[\x00-\x1F]",
                m => "\\u" + ((int)m.Value[0]).ToString("x4"));
        }

        /// <summary>
        /// Strips the leading "${" and trailing "}", so "${N=A;M=B;F=C}" becomes "N=A;M=B;F=C" and
        /// then N→A, M→B, F→C. Keys are case-sensitive and both N and M are required; F is
        /// optional. A repeated key makes ToDictionary throw, which is logged and reported as
        /// false.
        /// </summary>
        private bool TryGetVariable(string macroFormat, out KeyValuePair<string, MacroVariable> variable)
        {
            variable = new KeyValuePair<string, MacroVariable>();

            try
            {
                macroFormat = macroFormat.Substring(2, macroFormat.Length - 3);

                var properties = macrosPropertiesRegex.Matches(macroFormat).Cast<Match>().Select(m => new { Key = m.Groups["Key"].Value, Value = m.Groups["Value"].Value }).ToDictionary(p => p.Key, p => p.Value);

                string propertyName, pluginId;

                if (properties.TryGetValue("N", out pluginId) && properties.TryGetValue("M", out propertyName))
                {
                    var macroVariable = new MacroVariable { PropertyName = propertyName };
                    string format;
                    if (properties.TryGetValue("F", out format))
                    {
                        macroVariable.Format = format;
                    }

                    variable = new KeyValuePair<string, MacroVariable>(pluginId, macroVariable);
                    return true;
                }

                return false;
            }
            catch (Exception exc)
            {
                log.Error($"Couldn't parse variable from macro: {macroFormat}", exc);
                return false;
            }
        }

        /// <summary>
        /// Collects definitions from every plugin and stamps each one with its plugin's ID,
        /// changing the objects the plugin returned. A plugin returning null adds nothing. A null
        /// context throws.
        /// </summary>
        public IEnumerable<MacroDefinition> GetMacros(MacroContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            var macros = new List<MacroDefinition>();
            foreach (IMacroParserPlugin plugin in AvailableMacroParserPlugins)
            {
                (plugin.GetAvailableMacroVariables(context) ?? Enumerable.Empty<MacroDefinition>()).ToList().ForEach(m =>
                    {
                        m.PluginID = plugin.PluginID;
                        macros.Add(m);
                    });
            }

            return macros;
        }

        /// <summary>
        /// Shorthand with preview on, so plugins supply example values.
        /// </summary>
        public IEnumerable<MacroPickerDefinition> GetMacroPickerDefinition(MacroContext context)
        {
            return GetMacroPickerDefinition(context, true);
        }

        /// <summary>
        /// Also replaces the shared Context, which later ParseMacros calls will use. It fills in
        /// missing default formatters, resolves every macro per plugin with its default formatter,
        /// builds picker entries with favourite flags, and then attaches the formatters that apply
        /// to each entry. Any exception is logged and the entries gathered so far are returned.
        /// </summary>
        public IEnumerable<MacroPickerDefinition> GetMacroPickerDefinition(MacroContext context, bool preview)
        {
            var details = new List<MacroPickerDefinition>();

            try
            {
                Context = context;

                var availableFormatters = dataFormatterProvider.GetDataFormatters() ?? Enumerable.Empty<IDataFormatter>();

                var macroDefinitions = GetMacros(context).ToList();

                macroDefinitions.ForEach(md =>
                {
                    // Order of choice: the formatter mapped from ApplicationType; else the single
                    // formatter supporting the output type; else, among several, one whose ID
                    // equals the definition ID. If none of these applies, the default stays empty.
                    if (string.IsNullOrWhiteSpace(md.DefaultFormatter))
                    {
                        if (!string.IsNullOrEmpty(md.ApplicationType) && 
                            !string.IsNullOrEmpty(ApplicationTypeToDataFormatterMapper.Instance.GetFormatterId(md.ApplicationType)))
                        {
                            md.DefaultFormatter = ApplicationTypeToDataFormatterMapper.Instance.GetFormatterId(md.ApplicationType);
                            return;
                        }

                        var applicableFormatters = availableFormatters.Where(x => x.SupportedTypes.Contains(md.OutputDataType)).ToArray();
                        if (applicableFormatters.Length == 1)
                        {
                            md.DefaultFormatter = applicableFormatters[0].ID;
                        }
                        else if (applicableFormatters.Length > 1)
                        {
                            var foundFormatter = applicableFormatters.Where(x => x.ID.Equals(md.ID)).ToArray().FirstOrDefault();

                            if (foundFormatter != null)
                            {
                                md.DefaultFormatter = foundFormatter.ID;
                            }
                        }
                    }
                });

                // Uses each definition's default formatter as the macro's Format, so preview
                // values come out as a macro with no explicit F would.
                var variables = macroDefinitions.GroupBy(m => m.PluginID).ToDictionary(grouping => grouping.Key,
                                                                                      grouping =>
                                                                                      grouping.Select(
                                                                                          md =>
                                                                                          new MacroVariable
                                                                                              {
                                                                                                  Format =
                                                                                                      md.DefaultFormatter,
                                                                                                  PropertyName = md.ID
                                                                                              }));

                var previewResults = ResolveMacros(variables, macroDefinitions, preview);

                foreach (var grouping in macroDefinitions.GroupBy(m => m.PluginID))
                {
                    IEnumerable<MacroResult> preiewResult;
                    previewResults.TryGetValue(grouping.Key, out preiewResult);
                    details.AddRange(ConfigureMacroPickerDefinition(preiewResult, grouping, grouping.Key));
                }

                details.ForEach(m =>
                {
                    // Each entry offers every formatter supporting its output data type, plus
                    // "OriginalValue" always.
                    m.FormatterDefinitions = availableFormatters
                        .Where(f =>
                            f.SupportedTypes.Contains(m.MacroDefinition.OutputDataType) ||
                            f.ID == "OriginalValue")
                        .Select(f => new DataFormatterDefinition
                                         {
                                             DisplayName = f.DisplayName,
                                             FormatId = f.ID
                                         }).ToList();
                });
            }
            catch (Exception exc)
            {
                log.Error("Couldn't configure macro definitions", exc);
            }
            return details;
        }

        /// <summary>
        /// Case-insensitive lookup of the formatter. The raw value is returned when the formatter
        /// is missing or throws.
        /// </summary>
        public string FormatValue(string formatter, string value, string dataType)
        {
            try
            {
                var dataFormatter = (dataFormatterProvider.GetDataFormatters() ?? Enumerable.Empty<IDataFormatter>())
                    .FirstOrDefault(f => f.ID.Equals(formatter, StringComparison.OrdinalIgnoreCase));

                if (dataFormatter != null)
                {
                    return dataFormatter.Evaluate(dataType, value);
                }

                log.InfoFormat("Couldn't find formatter: {0}", formatter);
            }

            catch (Exception exc)
            {
                string message = string.Format("Couldn't format value: {0} formatter: {1} dataType: {2}", value, formatter, dataType);
                log.Error(message, exc);
            }

            return value;
        }

        /// <summary>
        /// Reads the favourite variable IDs for the plugin through a parameterised information
        /// service query; the proxy is disposed right after. A query failure is logged and rethrown
        /// to the caller. Favourite matching is exact, while preview matching ignores case.
        /// </summary>
        private IEnumerable<MacroPickerDefinition> ConfigureMacroPickerDefinition(IEnumerable<MacroResult> previewResults, IEnumerable<MacroDefinition> macroDefinitions, string pluginId)
        {
            var result = new List<MacroPickerDefinition>();

            IEnumerable<String> currentlyFavourites = Enumerable.Empty<String>();
            using (IInformationServiceProxy2 proxy = proxyCreator.Create())
            {
                try
                {
                    Dictionary<string, object> proxyParams = new Dictionary<string, object>
                    {
                        { "pluginId", pluginId }
                    };

                    currentlyFavourites = proxy.Query("SELECT MacroVariableID FROM Orion.FavoriteMacroVariables Where PluginId = @pluginId", proxyParams).AsEnumerable().Select(x => x[0].ToString());
                }
                catch (Exception x)
                {
                    this.log.Error("Error during fetching favorite variables", x);
                    throw;
                }
            }

            foreach (var macroDe in macroDefinitions)
            {
                var macroPicker = new MacroPickerDefinition
                {
                    MacroDefinition = macroDe,
                    IsFavorite = currentlyFavourites.Contains(macroDe.ID)
                };

                var previewResult = previewResults.FirstOrDefault(r => r.PropertyName.Equals(macroDe.ID, StringComparison.OrdinalIgnoreCase));
                if (previewResult != null)
                {
                    macroPicker.FormattedValue = previewResult.PropertyValue;
                    macroPicker.OriginalValue = previewResult.OriginalValue;

                    // With no default formatter the entry gets a new definition carrying the
                    // result's Format. The shared definition is left untouched, and PluginID is
                    // copied by hand because the constructor does not take it.
                    if (string.IsNullOrWhiteSpace(macroPicker.MacroDefinition.DefaultFormatter))
                    {
                        var definition = new MacroDefinition(macroPicker.MacroDefinition.ID, macroPicker.MacroDefinition.DisplayName, macroPicker.MacroDefinition.OutputDataType, previewResult.Format, macroPicker.MacroDefinition.Category);
                        definition.PluginID = macroPicker.MacroDefinition.PluginID;
                        macroPicker.MacroDefinition = definition;
                    }
                }

                result.Add(macroPicker);
            }

            return result;
        }

        /// <summary>
        /// Holds nothing to release; the proxies are created and disposed within each call to
        /// ConfigureMacroPickerDefinition.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
