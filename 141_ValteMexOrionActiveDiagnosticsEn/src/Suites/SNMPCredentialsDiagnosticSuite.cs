/*
 * Looks for SNMPv3 nodes whose per-node credential setting points to a credential ID that is not
 * in the Credential table, and reports them. The query runs through SqlHelper. An empty or null
 * result gives Success, and any rows give a Warning that lists each node caption with its
 * credential ID. Any exception is logged and becomes a Failure carrying the exception message.
 */
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ValteMex.Logging;
using System;
using System.Data;
using System.Text;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common.Models;
using Resources = ValteMex.Orion.ActiveDiagnostics.Strings.Resources;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites
{
    /// <summary>
    /// SNMP Credentials diagnostics suite
    /// </summary>
    [DiagnosticSuite(typeof(Resources), "LIBCODE_YK0_27", EngineOptions = SuiteExecutionEngineOptions.ExecutedByAppServersOnly)]
    public class SNMPCredentialsDiagnosticSuite : DiagnosticSuite
    {
        private static readonly Log log = new Log();

        [Diagnostic(typeof(Resources), "LIBCODE_YK0_28", ExecutionOptions = SuiteExecutionScenarioOptions.RunOnPollers | SuiteExecutionScenarioOptions.RunOnAppServers
                                                                          | SuiteExecutionScenarioOptions.AllNodesOrion, DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck")]
        public IDiagnosticResult CheckNodeSNMPv3Credentials()
        {
            // LIKE '%SNMPCredentialID' matches any setting name that ends in that text, and NOT IN
            // keeps only values that match no Credential.ID. Distinct drops repeated caption/ID
            // pairs, and the nolock hints read without shared locks, so uncommitted rows may
            // appear.
            string query = @"Select Distinct n.Caption, ns.SettingValue as CredentialID from [Nodes] (nolock) n Inner Join [NodeSettings] (nolock) ns On n.NodeID = ns.NodeID
Where n.SNMPVersion = 3 And ns.SettingName Like '%SNMPCredentialID' And ns.SettingValue Not In (Select ID From [Credential]) ";
            try
            {
                using (var cmd = SqlHelper.GetTextCommand(query))
                {
                    using (var dtSNMP = SqlHelper.ExecuteDataTable(cmd))
                    {
                        // A null table and a table with zero rows both mean no orphaned credential
                        // references were found.
                        if (dtSNMP == null || dtSNMP.Rows.Count == 0)
                        {
                            return Success(Resources.LIBCODE_YK0_29);
                        }

                        StringBuilder sb = new StringBuilder();
                        sb.AppendLine(String.Format(Resources.LIBCODE_YK0_30, dtSNMP.Rows.Count));
                        foreach (DataRow dr in dtSNMP.Rows)
                        {
                            // The -10 alignment left-pads each value to at least ten characters
                            // without truncating longer ones, so "R1" becomes "R1" followed by
                            // eight spaces.
                            sb.AppendLine(String.Format("{0,-10} - {1,-10}", dr["Caption"], dr["CredentialID"]));
                        }
                        return Warning(sb.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                // The Failure carries only the exception message, while the log entry keeps the
                // full exception for troubleshooting.
                var diagnosticResult = Failure(Resources.LIBCODE_RB0_10, ex.Message);
                log.Error("Diagnostic failed", ex);
                return diagnosticResult;
            }
        }
    }
}
