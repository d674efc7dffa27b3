/*
 * Supplies reporting macros from the ReportingContext carried in a MacroContext, and is exported
 * as an IMacroParserPlugin so that MEF providers can discover it. ResolveMacros stores the context
 * in a field, then runs the matching lookup from a case-insensitive name table for each variable.
 * GetAvailableMacroVariables lists the same five names, but only when a ReportingContext is
 * present.
 */
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Common.Strings;
using ValteMex.Orion.Core.Models.Interfaces;
using ValteMex.Orion.Core.Models.MacroParsing;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace ValteMex.Orion.Core.Common.MacroParsing
{
    [Export(typeof(IMacroParserPlugin))]
    internal class ReportingMacroParserPlugin : IMacroParserPlugin
    {
        /// <summary>
        /// Each entry reads this.context when invoked, so it may run only after ResolveMacros has
        /// assigned that field for the current call.
        /// </summary>
        private readonly Dictionary<string, Func<string>> strategies;
        private ReportingContext context;

        public ReportingMacroParserPlugin()
        {
            this.strategies = new Dictionary<string, Func<string>>(StringComparer.OrdinalIgnoreCase);
            this.strategies["Account"] = () => this.context.AccountID;
            this.strategies["ScheduleName"] = () => this.context.ScheduleName;
            this.strategies["ScheduleDescription"] = () => this.context.ScheduleDescription;
            // An unset LastRun yields an empty string; a set one uses the nullable's ToString,
            // which follows the current culture's date format.
            this.strategies["LastRun"] = () => this.context.LastRun.HasValue ? this.context.LastRun.ToString() : string.Empty;
            this.strategies["Website"] = () => WebsitesDAL.GetSiteAddress(this.context.WebsiteID);
        }

        private readonly Log log = new Log();

        public string PluginID
        {
            get { return "Reporting"; }
        }

        public MacroContext Context { get; set; }

        public IEnumerable<MacroResult> ResolveMacros(IEnumerable<MacroVariable> variables)
        {
            // Returns null, not an empty list, when the MacroContext has no ReportingContext; the
            // context field is overwritten on every call.
            this.context = Context.GetData<ReportingContext>();
            if (context == null)
                return null;

            var macroResults = new List<MacroResult>();
            foreach (var variable in variables)
            {
                try
                {
                    Func<string> getValue;
                    if (this.strategies.TryGetValue(variable.PropertyName, out getValue))
                    {
                        var value = getValue();
                        // A lookup that returns null adds no result. Unknown names are only
                        // logged, and an exception from one lookup is logged without stopping the
                        // others.
                        if (value == null)
                            continue;

                        macroResults.Add(new MacroResult
                        {
                            PropertyName = variable.PropertyName,
                            Format = variable.Format,
                            PropertyValue = value
                        });
                    }
                    else
                        this.log.InfoFormat("Couldn't resolve macros variable '{0}' pluginID '{1}' format '{2}'", variable.PropertyName, PluginID,
                            variable.Format);
                }
                catch (Exception ex)
                {
                    var message = string.Format("Couldn't resolve macros variable '{0}' pluginID '{1}' format '{2}'", variable.PropertyName, this.PluginID, variable.Format);
                    this.log.Error(message, ex);
                }
            }

            return macroResults;
        }

        /// <summary>
        /// As an iterator this runs lazily, so the null check and the ReportingContext test happen
        /// only when enumeration starts, not at the call.
        /// </summary>
        public IEnumerable<MacroDefinition> GetAvailableMacroVariables(MacroContext macroContext)
        {
            if (macroContext == null)
                throw new ArgumentNullException("macroContext");

            if (macroContext.GetData<ReportingContext>() != null)
            {
                yield return new MacroDefinition("Account", Resources.ReportingPlugin_Account, "String", "Default");
                yield return new MacroDefinition("ScheduleName", Resources.ReportingPlugin_Name, "String", "Default");
                yield return new MacroDefinition("ScheduleDescription", Resources.ReportingPlugin_Description, "String", "Default");
                yield return new MacroDefinition("LastRun", Resources.ReportingPlugin_LastRun, "DateTime", "DateTime", "Time");
                yield return new MacroDefinition("Website", Resources.ReportingPlugin_Website, "String", "Default");
            }
        }
    }
}
