/*
 * Creates, copies and looks up alert configurations tied to a processing rule, going through
 * contexts or connections from the injected SWIS factory. GetAssignedAlerts matches the rule's
 * GUID text inside alert trigger and reset definitions. DuplicateOrionAlert exports an alert,
 * swaps the old rule GUID for the new one, renames it and imports the copy. CreateAlert fills
 * placeholders in an XML template file and imports the result through the
 * Orion.AlertConfigurations Import verb. Each method opens its own context or connection and
 * disposes it before returning, so calls share no state beyond the factory and the template path
 * getter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Text.RegularExpressions;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.Alerting;
using ValteMex.Orion.Core.Common.Swis;
using ValteMex.Orion.Core.Models.Alerting;
using ValteMex.Orion.LogMgmt.Common.Swis;
using ValteMex.Orion.LogMgmt.Strings;
using ValteMex.InformationService.Linq.Plugins.OLM.Orion;
using Resources = ValteMex.Orion.LogMgmt.Strings.Resources;

namespace ValteMex.Orion.LogMgmt.Common.Alerting
{
    public class OrionAlertHelper:IOrionAlertHelper
    {
        private static readonly Log log = new Log();

        private readonly ILogSwisConnectionFactory swis;

        /// <summary>
        /// Invoked on every CreateAlert call, so the template path is worked out per call rather
        /// than once at construction.
        /// </summary>
        private readonly Func<string> alertTemplateFileGetter;

        /// <summary>
        /// Uses the default template, OLM.AlertTemplate.xml under the install path.
        /// </summary>
        public OrionAlertHelper(ILogSwisConnectionFactory swis):this(swis,GetAlertTemplateFile)
        {

        }

        /// <summary>
        /// Both arguments are required; a null for either throws ArgumentNullException.
        /// </summary>
        public OrionAlertHelper(ILogSwisConnectionFactory swis, Func<string> alertTemplateFileGetter)
        {
            this.swis = swis ?? throw new ArgumentNullException("swis");
            this.alertTemplateFileGetter = alertTemplateFileGetter ?? throw new ArgumentNullException("alertTemplateFileGetter");
        }


        private static string GetAlertTemplateFile()
        {
            // Only builds the path; CreateAlert is where the file's existence is checked.
            return Path.Combine(OrionConfiguration.InstallPath, "OLM.AlertTemplate.xml");
        }


        public IEnumerable<Common.Models.OrionAlert> GetAssignedAlerts(Guid processingRuleId)
        {
            // An empty GUID returns an empty sequence without opening a SWIS context.
            if (processingRuleId == Guid.Empty)
            {
                return Enumerable.Empty<Common.Models.OrionAlert>();
            }

            // The query is materialized inside the using block, so it runs before the context is
            // disposed.
            using (var logSwisLinqContext = this.swis.CreateContext())
            {
                // The match is a substring test of the GUID's default string form (32 hex digits
                // with hyphens) against both the Trigger and Reset definitions, so an alert that
                // references the rule in either one is returned.
                var query =
                    logSwisLinqContext.Orion_AlertConfigurations.Where(n => n.Trigger.Contains(processingRuleId.ToString()) || n.Reset.Contains(processingRuleId.ToString())).Select(n => new Common.Models.OrionAlert
                    {
                        AlertId = n.AlertID.Value,
                        AlertRefId = n.AlertRefID.Value,
                        Name = n.Name
                    });
                return query.ToList();
            }
        }

        public int DuplicateOrionAlert(int alertId, Guid originalRuleGuid, Guid newRuleGuid)
        {
            // Ids below 1 are rejected before any context is opened.
            if (alertId < 1)
            {
                throw new ArgumentException(string.Format("{0} is not specified", alertId));
            }
            
            using(var context = this.swis.CreateContext())
            {
                // Only occurrences written exactly as a d5p1:Value element holding the original
                // GUID's default string form are replaced; the GUID appearing anywhere else in the
                // export is left unchanged.
                string exportedXml = AlertConfigurations.Export<string>(context, alertId, false).Replace(string.Format("<d5p1:Value>{0}</d5p1:Value>", originalRuleGuid), string.Format("<d5p1:Value>{0}</d5p1:Value>", newRuleGuid));
                // The resource's {0} placeholder becomes the regex back-reference $1, so the
                // renamed value is built around the original name; with a format of '{0} copy', a
                // Name of Disk would become 'Disk copy'.
                string duplicatedName = string.Format(Resources.Rules_DuplicatedRuleName, "$1");
                // The lazy group matches each Name element on its own, and every Name element in
                // the export is rewritten, not only the first.
                string alertXML = Regex.Replace(exportedXml, "<Name>(.*?)</Name>", "<Name>" + duplicatedName + "</Name>");
				
				// A result without an AlertId yields 0 instead of an exception, so callers must
				// treat 0 as a failed import.
				return AlertConfigurations.Import<AlertImportResult>(context, alertXML).AlertId.GetValueOrDefault();
            }
        }


        /// <summary>
        /// All arguments are validated before the template is read or any SWIS connection is
        /// opened.
        /// </summary>
        public int CreateAlert(string alertName, string severity, Guid processingRuleId, OrionAlertResetType resetType, int resetTimeoutMinutes, string ownerUsername)
        {
            if (string.IsNullOrWhiteSpace(alertName))
            {
                throw new ArgumentNullException("alertName");
            }
            // Enum.TryParse accepts member names and numeric strings alike; the parsed value is
            // discarded and the original severity string is what goes into the template.
            if (!Enum.TryParse(severity, out AlertSeverity _))
            {
                throw new ArgumentException("Invalid severity value [" + severity + "]");
            }
            // The timeout is checked only for ResetAfterTimeout; other reset types accept any
            // minutes value, which is still written into the ##RESET_MINUTES## placeholder.
            if (resetType == OrionAlertResetType.ResetAfterTimeout && resetTimeoutMinutes <= 0)
            {
                throw new ArgumentOutOfRangeException("resetTimeoutMinutes", "Reset timeout must be greater than 0");
            }
            if (string.IsNullOrWhiteSpace(ownerUsername))
            {
                throw new ArgumentNullException("ownerUsername");
            }
            log.Info(string.Format("Creating alert '{0}' for rule {1} by user {2}", alertName, processingRuleId, ownerUsername));
            string templateFile = alertTemplateFileGetter.Invoke();
            // A missing template throws FileNotFoundException with the path as its message.
            if (!File.Exists(templateFile))
                throw new FileNotFoundException(templateFile);
            string alertXml = File.ReadAllText(templateFile);
            // The name and owner are XML-escaped so characters such as < or & cannot break the
            // document; the other placeholder values are inserted as they are.
            alertXml = alertXml.Replace("##ALERTNAME##", SecurityElement.Escape(alertName));
            alertXml = alertXml.Replace("##USER##", SecurityElement.Escape(ownerUsername));
            alertXml = alertXml.Replace("##SEVERITY##", severity);
            alertXml = alertXml.Replace("##PROCESSING_RULE_ID##", processingRuleId.ToString());
            alertXml = alertXml.Replace("##DESCRIPTION##", Resources.OrionAlertHelper_CreateAlert_Alert_generated_by_Log_Manager_for_Orion);
            // The mapped ConditionChainType is written by its member name.
            alertXml = alertXml.Replace("##RESET_TYPE##", GetResetType(resetType).ToString());
            // Written as an ISO 8601 duration, so 15 minutes becomes PT15M.
            alertXml = alertXml.Replace("##RESET_MINUTES##", string.Format("PT{0}M", resetTimeoutMinutes));
            using (SwisConnectionProxy swisConnectionProxy = swis.CreateConnection())
            {
                // Unlike DuplicateOrionAlert, the Import verb is invoked directly on a connection
                // proxy rather than through the LINQ context helper.
                AlertImportResult alertImportResult = swisConnectionProxy.Invoke<AlertImportResult>("Orion.AlertConfigurations", "Import", new object[]
                {
                    alertXml
                });
                // Either a null result or a missing id fails the call, using the migration message
                // when one is present and a generic text otherwise.
                if (alertImportResult == null || !alertImportResult.AlertId.HasValue)
                    throw new InvalidOperationException((alertImportResult?.MigrationMessage ?? "Import alert failed"));
				log.Info(string.Format("Create alert '{0}' for rule {1} finished with message: {2}. AlertID={3}", alertName, processingRuleId, alertImportResult.MigrationMessage, alertImportResult.AlertId));
                return alertImportResult.AlertId.Value;
            }
        }

        /// <summary>
        /// Only three values are mapped; any other value, such as an integer cast to the enum,
        /// throws NotImplementedException, which in CreateAlert happens after validation and
        /// logging have already run.
        /// </summary>
        private static ConditionChainType GetResetType(OrionAlertResetType lmType)
        {
            if (lmType == OrionAlertResetType.NoReset)
                return ConditionChainType.None;
            if (lmType == OrionAlertResetType.ResetAfterTimeout)
                return ConditionChainType.Timeout;
            if (lmType == OrionAlertResetType.ResetWhenTriggered)
                return ConditionChainType.OppositeChain;
			throw new NotImplementedException(string.Format("Unknown reset type {0}", lmType));
        }
    }
}
