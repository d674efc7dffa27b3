/*
 * Maps feature names and condition ids to translated display texts, all held in one dictionary.
 * The constructor stores the translator and then builds that dictionary, so each text is
 * translated once, at construction, and later lookups only read it. Both public getters share the
 * same key space. Each returns an empty string for a key that has no entry.
 */
using System.Collections.Generic;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.UpdateEngine.Features
{
    public class FeatureTextResourcesMapper : IFeatureTextResourcesMapper
    {
        /// <summary>
        /// Built by Init. Keys are compared with the default case-sensitive string comparer, so a
        /// key must match its casing exactly.
        /// </summary>
        private IDictionary<string, string> featureMessagesMapping;

        public FeatureTextResourcesMapper(ITranslator translator)
        {
            Require.NotNull(translator, nameof(translator));

            // The translator must be stored before Init runs, because Init and the text properties
            // call it. Swapping these two lines would dereference a null field.
            this.translator = translator;
            Init();
        }

        public string GetFeatureDescriptionMessage(string featureName)
        {
            return GetTextMappingForKey(featureName);
        }

        public string GetConditionMessage(string conditionId)
        {
            return GetTextMappingForKey(conditionId);
        }

        private readonly ITranslator translator;

        private string GetTextMappingForKey(string key)
        {
            // A Dictionary lookup throws ArgumentNullException on a null key, so callers must pass
            // a non-null name or id. A missing key leaves result null, which the next line turns
            // into an empty string.
            featureMessagesMapping.TryGetValue(key, out var result);

            return result ?? string.Empty;
        }

        private void Init()
        {
            featureMessagesMapping = new Dictionary<string, string>
            {
                { "OLM", OlmFeatureDescription },
                { "DPI", translator.Translate("DPI Description Message {{0}} {{1}}") },
                { "SqlVersionForOlm", SqlVersionForOlmConditionMessage },
                { "SysLogTrapsQueryCondition", SysLogTrapsQueryConditionMessage },
                { "TestId", translator.Translate("Test Message") }
            };
        }

        /// <summary>
        /// Evaluated on every read and calls the translator again each time; in this class it is
        /// read only once, by Init.
        /// </summary>
        private string OlmFeatureDescription => translator.Translate(
            "<b>Orion Log Viewer (OLV)</b> provides powerful log searching, filtering and integration with PerfStack™ for in depth troubleshooting. OLV replaces legacy Syslog and SNMP Trap Viewers for managed Orion entities and enables VMware events collection when installed with Virtualization Manager (VMAN).");

        private string SqlVersionForOlmConditionMessage => translator.Translate(
            "OLV requires <b>Microsoft SQL 2016 SP1 or higher (Azure SQL and Azure SQL Managed Instance are also supported)</b>. If you do not have an SQL 2016 server available, OLV installation must be skipped and legacy Syslogs and SNMP Traps Viewers will remain as the default tools. <b>OLV will create a new additional database as logs are no longer stored in the primary Orion database.</b> The OLV database and Orion database can run on the same or separate SQL servers. See <a kb='MT34656'>scalability guidelines</a> to determine which configuration is best in your environment."
        );

        private string SysLogTrapsQueryConditionMessage => translator.Translate(
            "OLV <b>does not provide migration for previously defined syslog and SNMP trap processing rules</b>. Confirm below to proceed with installation of the OLV add-on. Data collected from the legacy Syslog and SNMP Trap Viewers and previously defined rules are still viewable via the original database. Some legacy features have not yet been implemented in OLV.\r\n<a kb='SF14875'>» Learn more</a>"
        );
    }
}
