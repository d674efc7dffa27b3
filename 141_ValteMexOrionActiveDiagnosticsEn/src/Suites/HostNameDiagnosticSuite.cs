/*
 * Runs host-name checks on the local machine and on the servers recorded in the database. Each
 * public method returns a success or failure result built with the base class's Success and
 * Failure helpers. The local checks read Dns.GetHostName and test its length or its format against
 * DnsHostNameRegex. The engine checks stream ServerName values from the Engines table through
 * GetEngineServerNames and apply the same two tests. The two lookup checks gather server names or
 * FQDNs, pass them to DnsLookup to collect the names that fail to resolve, and let GetResult turn
 * that list into a single result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ExecutionContext = ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites
{
    [DiagnosticSuite(typeof(Resources), nameof(Resources.LIBCODE_PS0_62))]
    public class HostNameDiagnosticSuite : DiagnosticSuite
    {
        [Diagnostic(typeof(Resources), nameof(Resources.LIBCODE_PS0_61), Priority = 1,
            ExecutionOptions = ExecutionContext.SuiteExecutionScenarioOptions.LocalPostInstallAndUpgrade |
                               ExecutionContext.SuiteExecutionScenarioOptions.RemotePostInstallAndUpgrade
            , PreflightRole = ExecutionContext.PreflightSuiteRole.FocusServer,
            KnowledgeBaseId = "MT26804"
            )]
        public IDiagnosticResult DnsHostNameLength()
        {
            // Only the local machine's name is checked here; engine names stored in the database
            // are covered by EnginesDnsHostNameLength.
            string serverHostName = Dns.GetHostName();
            // Names of up to 15 characters pass. A 16-character name such as "ORIONPOLLER-0001"
            // fails, and both the name and its length, 16, go into the failure message.
            if (serverHostName.Length > 15)
            {
                DiagnosticResult failureResult = Failure(Resources.DnsHostNameTooLongFailureMessage, serverHostName, serverHostName.Length);
                // The knowledge base id is set on the result itself, in addition to being declared
                // in the attribute above.
                failureResult.KnowledgeBaseId = "MT26804";
                failureResult.Resolution = Resources.LIBCODE_PS0_107;

                return failureResult;
            }

            return Success(Resources.DnsHostNameValidLengthSuccessMessage, serverHostName);
        }

        [Diagnostic(typeof(Resources), nameof(Resources.DnsHostNameLookup), Priority = 1,
            ExecutionOptions = ExecutionContext.SuiteExecutionScenarioOptions.LocalPostInstallAndUpgrade |
                               ExecutionContext.SuiteExecutionScenarioOptions.RemotePostInstallAndUpgrade,
            KnowledgeBaseId = "MT108760", MinVersionString = "2017.2")]

        public IDiagnosticResult DnsHostNameLookup()
        {
            // Distinct keeps a server name that appears on several engines from being resolved and
            // reported more than once.
            var orionServers = OrionServerHelper.GetOrionServers().Select(engine => engine.ServerName).Distinct();
            var badHosts = DnsLookup(orionServers);
            
            return GetResult(badHosts, Resources.DnsHostNameLookupSuccess, Resources.DnsHostNameLookupFailure, "MT108760");
        }

        [Diagnostic(typeof(Resources), nameof(Resources.DnsFqdnLookup), Priority = 1,
            ExecutionOptions = ExecutionContext.SuiteExecutionScenarioOptions.LocalPostInstallAndUpgrade |
                               ExecutionContext.SuiteExecutionScenarioOptions.RemotePostInstallAndUpgrade,
            KnowledgeBaseId = "MT108760", MinVersionString = "2017.2")]

        public IDiagnosticResult FqdnHostNameLookup()
        {
            // If the OrionServers table has no FQDN column, this list is empty, DnsLookup returns
            // nothing, and the check succeeds.
            var orionServerFdqns = GetOrionServerFQDNs();
            var hosts = DnsLookup(orionServerFdqns);
            return GetResult(hosts, Resources.DnsFqdnLookupSuccess, Resources.DnsFqdnLookupFailure, "MT108760");
        }

        /// <summary>
        /// An empty list gives a success with the given message. Any entries give a failure whose
        /// explanation lists the unresolved names.
        /// </summary>
        private DiagnosticResult GetResult(IReadOnlyCollection<string> badHosts, string success, string failure, string kb)
        {
            if (badHosts.Count == 0)
            {
                return Success(success);
            }

            // The empty message is only a placeholder; the real text is assigned to Explanation
            // below.
            var failResult = Failure(string.Empty);

            // The failure text is a format string that receives the local machine name as its
            // first argument. Each bad host follows on its own line, so an empty name shows up as
            // a blank line.
            var message = new StringBuilder(string.Format(failure, Environment.MachineName));
            message.AppendLine();
            foreach (var invalidHost in badHosts)
            {
                message.AppendLine(invalidHost);
            }
            failResult.Explanation = message.ToString();
            failResult.KnowledgeBaseId = kb;
            return failResult;
        }

        /// <summary>
        /// Returns every input name that cannot be resolved, in input order. If the input contains
        /// duplicates, they are reported twice.
        /// </summary>
        private static List<string> DnsLookup(IEnumerable<string> allHosts)
        {
            var badHosts = new List<string>();

            foreach (var host in allHosts)
            {
                // An empty name, which comes from a NULL FQDN, is reported as bad without
                // attempting a lookup.
                if (host.Equals(string.Empty))
                {
                    badHosts.Add(host);
                    continue;
                }
                // Any exception from the lookup is caught and counted as a failed resolution, so
                // one bad name does not stop the remaining names from being checked.
                try
                {
                    var hostAddress = Dns.GetHostAddresses(host);
                    // A lookup that returns no addresses is treated the same way as one that
                    // throws.
                    if (hostAddress.Length == 0)
                    {
                        badHosts.Add(host);
                    }
                }
                catch
                {
                    badHosts.Add(host);
                }
            }
            return badHosts;
        }

        /// <summary>
        /// The FQDN column is read only after confirming that it exists, so the query does not fail
        /// on a database whose OrionServers table lacks that column.
        /// </summary>
        private static IEnumerable<string> GetOrionServerFQDNs()
        {
            List<string> fqdns = new List<string>();

            using (var cmd = SqlHelper.GetTextCommand("SELECT 1 FROM sys.columns WHERE Name = N'FQDN' AND Object_ID = Object_ID(N'dbo.OrionServers')"))
            using (var reader = SqlHelper.ExecuteReader(cmd))
            {
                // A row from the sys.columns probe means the column exists. No row means the
                // second query is skipped and an empty list is returned.
                if (reader.Read())
                {
                    using (var fqdnCmd = SqlHelper.GetTextCommand("SELECT DISTINCT FQDN FROM OrionServers ORDER BY FQDN"))
                    using (var fqdnReader = SqlHelper.ExecuteReader(fqdnCmd))
                    {
                        while (fqdnReader.Read())
                        {
                            // NULL FQDNs become empty strings, which DnsLookup then reports as
                            // bad. Because the query uses DISTINCT, at most one such entry
                            // appears.
                            fqdns.Add(fqdnReader.IsDBNull(0) ? string.Empty : fqdnReader.GetString(0));
                        }
                    }
                }
            }

            return fqdns;
        }

        /// <summary>
        /// Matches dot-separated labels made of letters, digits and hyphens, where no label starts
        /// or ends with a hyphen. For example, "web-01.corp" matches, while "web_01", "-web" and
        /// "web." do not. The pattern puts no limit on label length or on the number of labels.
        /// </summary>
        private const string DnsHostNameRegex = @"^(([a-zA-Z0-9]|[a-zA-Z0-9][a-zA-Z0-9\-]*[a-zA-Z0-9])\.)*([A-Za-z0-9]|[A-Za-z0-9][A-Za-z0-9\-]*[A-Za-z0-9])$";

        [Diagnostic(typeof(Resources), nameof(Resources.LIBCODE_PS0_63), Priority = 1,
            ExecutionOptions = ExecutionContext.SuiteExecutionScenarioOptions.LocalPostInstallAndUpgrade |
                               ExecutionContext.SuiteExecutionScenarioOptions.RemotePostInstallAndUpgrade
            , PreflightRole = ExecutionContext.PreflightSuiteRole.FocusServer,
            KnowledgeBaseId = "MT26801"
            )]
        public IDiagnosticResult DnsHostNameFormat()
        {
            string serverHostName = Dns.GetHostName();

            if (!Regex.IsMatch(serverHostName, DnsHostNameRegex))
            {
                DiagnosticResult failureResult = Failure(Resources.DnsHostNameInvalidFormatFailureMessage, serverHostName);
                failureResult.KnowledgeBaseId = "MT26801";
                failureResult.Resolution = Resources.LIBCODE_PS0_108;
                
                return failureResult;
            }

            return Success(Resources.DnsHostNameValidFormatSuccessMessage, serverHostName);
        }

        [Diagnostic(typeof(Resources), nameof(Resources.LIBCODE_PS0_64), Priority = 1,
            ExecutionOptions = ExecutionContext.SuiteExecutionScenarioOptions.LocalPostInstallAndUpgrade |
                               ExecutionContext.SuiteExecutionScenarioOptions.RemotePostInstallAndUpgrade
            , PreflightRole = ExecutionContext.PreflightSuiteRole.FocusServer,
            KnowledgeBaseId = "MT26804",
            DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck")]
        public IDiagnosticResult EnginesDnsHostNameLength()
        {
            // ToList forces the lazy reader in GetEngineServerNames to run to completion, which
            // disposes its connection before the result is built. Failing names are joined with ",
            // ", so two long names appear as "A, B" in the message.
            List<string> invalidHostNames = GetEngineServerNames().Where(n => n.Length > 15).ToList();

            if (invalidHostNames.Count > 0)
            {
                DiagnosticResult failureResult = Failure(Resources.EngineDnsHostNameTooLongFailureMessage, string.Join(", ", invalidHostNames));
                failureResult.KnowledgeBaseId = "MT26804";
                failureResult.Resolution = Resources.LIBCODE_PS0_107;

                return failureResult;
            }

            return Success(Resources.EngineDnsHostNameValidLengthSuccessMessage);
        }

        [Diagnostic(typeof(Resources), nameof(Resources.LIBCODE_PS0_65), Priority = 1,
            ExecutionOptions = ExecutionContext.SuiteExecutionScenarioOptions.LocalPostInstallAndUpgrade |
                               ExecutionContext.SuiteExecutionScenarioOptions.RemotePostInstallAndUpgrade
            , PreflightRole = ExecutionContext.PreflightSuiteRole.FocusServer,
            KnowledgeBaseId = "MT26801",
            DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck")]
        public IDiagnosticResult EnginesDnsHostNameFormat()
        {
            // Same pattern as the length check, but using DnsHostNameRegex. Every row in Engines
            // is tested, so a name shared by several engines is listed once per row.
            List<string> invalidHostNames = GetEngineServerNames().Where(n => !Regex.IsMatch(n, DnsHostNameRegex)).ToList();

            if (invalidHostNames.Count > 0)
            {
                DiagnosticResult failureResult = Failure(Resources.EngineDnsHostNameInvalidFormatFailureMessage, string.Join(", ", invalidHostNames));
                failureResult.KnowledgeBaseId = "MT26801";
                failureResult.Resolution = Resources.LIBCODE_PS0_108;

                return failureResult;
            }

            return Success(Resources.EngineDnsHostNameValidFormatSuccessMessage);
        }

        /// <summary>
        /// This is an iterator, so no connection or query is made until the caller enumerates it.
        /// The reader, command and connection are disposed when enumeration finishes or is
        /// abandoned.
        /// </summary>
        private static IEnumerable<string> GetEngineServerNames()
        {
            using (SqlConnection connection = DatabaseFunctions.CreateConnection())
            {
                using (SqlCommand command = new SqlCommand("SELECT ServerName FROM Engines", connection))
                {
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Each row's first column is yielded as soon as it is read. Names
                            // arrive in whatever order the unordered SELECT returns them.
                            yield return reader.GetString(0);
                        }
                    }
                }
            }
        }
    }
}
