/*
 * Supplies alert-message macros to the macro parser as an exported IMacroParserPlugin.
 * GetAvailableMacroVariables advertises nine alert macros, but only for node entities and only
 * when the context carries both alerting and entity data. ResolveMacros reads values from the
 * entity properties of the Context property, which must be set beforehand. It falls back to
 * queries through the connection factory for the rule name, looked up by the rule definition id,
 * and for the translated severity, looked up by the raw severity key.
 */
namespace ValteMex.Orion.LogMgmt.Common.MacroParser
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;

    using ValteMex.InformationService.Linq.Plugins.OLM;
    using ValteMex.Logging;
    using ValteMex.Orion.Core.Models.Interfaces;
    using ValteMex.Orion.Core.Models.MacroParsing;
    using ValteMex.Orion.LogMgmt.Strings;
    using ValteMex.Orion.Core.Common.Swis;
    using ValteMex.Orion.LogMgmt.Common.Swis;
    #endregion

    [Export(typeof(IMacroParserPlugin))]
    public class AlertingMacroParserPlugin : IMacroParserPlugin
    {
        #region Constants

        private static readonly Log log = new Log();

        /// <summary>
        /// Entity property keys. The rule id and the untranslated severity are not advertised as
        /// macros; they are only read as inputs to the rule name and severity lookups.
        /// </summary>
        private const string mRuleId = "OLMAlertMessage.RuleDefinitionID";
        private const string mMessage = "OLMAlertMessage.EventMessage";
        private const string mHitCount = "OLMAlertMessage.HitCount";
        /// <summary>
        /// Rule name and severity have no direct property. ResolveMacros computes them by lookup
        /// when the entity properties lack these keys.
        /// </summary>
        private const string mRuleName = "RuleName";
        private const string mVbName1 = "OLMAlertMessage.VbName1";
        private const string mVbData1 = "OLMAlertMessage.VbData1";
        private const string mSeverityNotTranslated = "OLMAlertMessage.Severity";
        private const string mSeverity = "Severity";
        private const string mRaw = "OLMAlertMessage.RawMsg";
        private const string mMessageType = "OLMAlertMessage.MessageType";
        private const string mCommunity = "OLMAlertMessage.Community";

        #endregion

        #region Private Fields

        private readonly ILogSwisConnectionFactory swisFactory;

        #endregion



        #region Ctor

        /// <summary>
        /// The parameterless constructor builds a factory on the system connection creator. The
        /// other constructor lets a factory be injected.
        /// </summary>
        public AlertingMacroParserPlugin()
            : this(new LogSwisConnectionFactory(SwisConnectionProxyPool.GetSystemCreator()))
        {
        }

        public AlertingMacroParserPlugin(ILogSwisConnectionFactory swisFactory)
        {
            this.swisFactory = swisFactory ?? throw new ArgumentNullException("swisFactory");
        }

        #endregion


        #region Properties.Interface

        public string PluginID
        {
            get { return "OLM.AlertingMacros"; }
        }

        public MacroContext Context { get; set; }

        #endregion


        #region Methods.Interface
        /// <summary>
        /// This is a lazy iterator, so the context is not read until the caller enumerates the
        /// result. It yields nothing if either context is missing or the entity type is anything
        /// other than "Orion.Nodes", compared case-insensitively.
        /// </summary>
        public IEnumerable<MacroDefinition> GetAvailableMacroVariables(MacroContext context)
        {
            var alertingContext = context.GetData<AlertingContext>();
            var swisContext = context.GetData<SwisEntityContext>();

            if (alertingContext == null || swisContext == null)
            {
                yield break;
            }

            if (swisContext.EntityType.Equals("Orion.Nodes", StringComparison.OrdinalIgnoreCase))
            {
                // All nine definitions share one category title and are declared as strings,
                // matching ResolveMacros, which always returns text.
                var category = Resources.Swis_Entity_Title_AlertMessage;

                yield return new MacroDefinition(mMessage, Resources.Macro_AlertEventMessage, "String", category);
                yield return new MacroDefinition(mHitCount, Resources.Macro_AlertEventHitCount, "String", category);
                yield return new MacroDefinition(mRuleName, Resources.Macro_AlertEventRuleName, "String", category);
                yield return new MacroDefinition(mSeverity, Resources.Macro_AlertEventSyslogSeverity, "String", category);
                yield return new MacroDefinition(mRaw, Resources.Macro_AlertEventTrapRaw, "String", category);
                yield return new MacroDefinition(mMessageType, Resources.Macro_AlertEventTrapType, "String", category);
                yield return new MacroDefinition(mCommunity, Resources.Macro_AlertEventTrapCommunity, "String", category);
                yield return new MacroDefinition(mVbName1, Resources.Macro_AlertEventVbName1, "String", category);
                yield return new MacroDefinition(mVbData1, Resources.Macro_AlertEventVbData1, "String", category);
            }
        }
        #endregion

        /// <summary>
        /// The output can be shorter than the input. Unknown names, and rule name or severity
        /// lookups that fail, are logged or skipped rather than returned.
        /// </summary>
        public IEnumerable<MacroResult> ResolveMacros(IEnumerable<MacroVariable> variables)
        {
            // Context must have been assigned, and it must contain entity data, before enumeration
            // starts.
            var swisContext = Context.GetData<SwisEntityContext>();

            if (swisContext.EntityProperties == null)
            {
                yield break;
            }

            foreach (var item in variables)
            {
                // A property present in the entity data takes precedence, so an entity that
                // already carries "RuleName" or "Severity" bypasses the lookups below.
                // Convert.ToString turns a null value into an empty string.
                if (swisContext.EntityProperties.TryGetValue(item.PropertyName, out object value))
                {
                    yield return new MacroResult()
                    {
                        PropertyName = item.PropertyName,
                        Format = item.Format,
                        PropertyValue = Convert.ToString(value) //Ultimately everything is transformed to textual
                    };
                }
                else if (item.PropertyName.Equals(mRuleName, StringComparison.OrdinalIgnoreCase))
                {
                    var res = GetRuleName(swisContext, item);
                    if (res != null)
                    {
                        yield return res;
                    }
                }
                else if (item.PropertyName.Equals(mSeverity, StringComparison.OrdinalIgnoreCase))
                {
                    var res = GetTranslatedSeverity(swisContext, item);
                    if (res != null)
                    {
                        yield return res;
                    }
                }
                else
                {
                    log.Info("Unknown macro " + item.PropertyName);
                }
            }
        }

        /// <summary>
        /// Returns null when the rule id property is missing, when no rule matches, or when
        /// anything throws. A rule id that is not a Guid throws on the cast, and that is logged
        /// here as well.
        /// </summary>
        private MacroResult GetRuleName(SwisEntityContext swisContext, MacroVariable item)
        {
            try
            {
                if (!swisContext.EntityProperties.TryGetValue(mRuleId, out object ruleIdObj))
                {
                    log.Error("Can't find OLMAlertMessage.RuleDefinitionID property in indication");
                    return null;
                }

                var eventRuleId = (Guid)ruleIdObj;

                using (var context = this.swisFactory.CreateContext())
                {
                    // Take(1) before SingleOrDefault keeps the query to one row, so several rules
                    // sharing the id return the first one instead of throwing.
                    var rule = context.Orion_OLM_ProcessingRule.Where(n => n.RuleDefinitionId == eventRuleId).Take(1).AsEnumerable().SingleOrDefault();
                    if (rule == null)
                    {
                        log.Warn($"Cannot find rule with id {eventRuleId}");
                        return null;
                    }

                    return new MacroResult()
                    {
                        PropertyName = item.PropertyName,
                        Format = item.Format,
                        PropertyValue = rule.Name
                    };
                }
            }
            catch (Exception ex)
            {
                log.Error("Failed to get rule name", ex);
            }

            return null;
        }

        /// <summary>
        /// Follows the same pattern as GetRuleName. It maps the raw severity key to the level text
        /// stored for it, and returns null on a missing property, no match, or any exception,
        /// including a non-string value failing the cast.
        /// </summary>
        private MacroResult GetTranslatedSeverity(SwisEntityContext swisContext, MacroVariable item)
        {
            try
            {
                if (!swisContext.EntityProperties.TryGetValue(mSeverityNotTranslated, out object severityObj))
                {
                    log.Error("Can't find OLMAlertMessage.Severity property in indication");
                    return null;
                }

                var severityToTransate = (string)severityObj;

                using (var context = this.swisFactory.CreateContext())
                {
                    // Take(1) limits the match to a single level row, so duplicate keys do not
                    // make SingleOrDefault throw.
                    var severity = context.Orion_OLM_LogEntryLevel.Where(n => n.LevelKey == severityToTransate).Take(1).AsEnumerable().SingleOrDefault();
                    if (severity == null)
                    {
                        log.Warn($"Cannot severity with key {severityToTransate}");
                        return null;
                    }

                    return new MacroResult()
                    {
                        PropertyName = item.PropertyName,
                        Format = item.Format,
                        PropertyValue = severity.Level
                    };
                }
            }
            catch (Exception ex)
            {
                log.Error("Failed to get translated severity", ex);
            }

            return null;
        }
    }
}
