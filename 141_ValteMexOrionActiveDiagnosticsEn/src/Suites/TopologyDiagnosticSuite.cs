/*
 * Runs four database checks on topology data: MAC addresses and IP addresses recorded more than
 * once, CDP IP addresses seen with more than one device ID, and nodes reached by LLDP entries with
 * more than one remote system name. Each check runs one SQL query on a new connection from
 * DatabaseFunctions and reads the rows into a list of tuples. If any row is found, the result is a
 * Warning with a resolution listing each row as two spaces, a value and a parenthesised second
 * value; otherwise it is Success. No exceptions are caught, so database errors propagate to the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites
{
    /// <summary>
    /// Diagnostic suite specific for Topology Alert
    /// </summary>
    [DiagnosticSuite(typeof(Resources), nameof(Resources.TopologyDiagnosticSuiteName), EngineOptions = SuiteExecutionEngineOptions.ExecutedByAppServersOnly)]
    public class TopologyDiagnosticSuite : DiagnosticSuite
    {
        [Diagnostic(typeof(Resources), nameof(Resources.ContainsDuplicatedMACs), DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck")]
        public IDiagnosticResult ContainsDuplicatedMACs()
        {
            List<Tuple<string, int>> results = new List<Tuple<string, int>>();

            using (var connection = DatabaseFunctions.CreateConnection())
            {
                // Count(MAC) ignores NULLs, so a NULL MAC group counts zero and HAVING removes it,
                // which keeps GetString from meeting DBNull. The most duplicated values come
                // first.
                using (var cmd = new SqlCommand(@"SELECT MAC, Count(MAC) as RecordsCount FROM NodeMACAddresses GROUP BY MAC HAVING Count(MAC) > 1 ORDER BY RecordsCount DESC", connection))
                {
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            results.Add(new Tuple<string, int>(reader.GetString(0), reader.GetInt32(1)));                            
                        }
                    }
                }
            }

            if (results.Any())
            {
                // A row ("A1", 3) is shown as "  A1 (3)", one row per line.
                string wrongResults = string.Join(Environment.NewLine, results.Select(x => $"  {x.Item1} ({x.Item2})"));
                // The format arguments are the row count, the joined list and a newline, and the
                // resource string decides where each appears.
                var diagnosticResult = Warning(string.Format(Resources.ContainsDuplicatedMACsWarningMessage, results.Count, wrongResults, Environment.NewLine));
                diagnosticResult.Resolution = Resources.ContainsDuplicatedMACsResolution;
                return diagnosticResult;
            }

            return Success(Resources.ContainsDuplicatedMACsSuccessMessage);
        }

        [Diagnostic(typeof(Resources), nameof(Resources.ContainsDuplicatedIPs), DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck")]
        public IDiagnosticResult ContainsDuplicatedIPs()
        {
            List<Tuple<string, int>> results = new List<Tuple<string, int>>();

            using (var connection = DatabaseFunctions.CreateConnection())
            {
                // NULL addresses are excluded by the same Count and HAVING rule as the MAC check,
                // and the largest duplicate counts are listed first.
                using (var cmd = new SqlCommand(@"SELECT IPAddress, Count(IPAddress) as RecordsCount FROM NodeIPAddresses GROUP BY IPAddress HAVING Count(IPAddress) > 1 ORDER BY RecordsCount DESC", connection))
                {
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            results.Add(new Tuple<string, int>(reader.GetString(0), reader.GetInt32(1)));
                        }
                    }
                }
            }

            if (results.Any())
            {
                string wrongResults = string.Join(Environment.NewLine, results.Select(x => $"  {x.Item1} ({x.Item2})"));
                var diagnosticResult = Warning(string.Format(Resources.ContainsDuplicatedIPsWarningMessage, results.Count, wrongResults, Environment.NewLine));
                diagnosticResult.Resolution = Resources.ContainsDuplicatedIPsResolution;
                return diagnosticResult;
            }

            return Success(Resources.ContainsDuplicatedIPsSuccessMessage);
        }

        [Diagnostic(typeof(Resources), nameof(Resources.ContainsIncorrectDataInCDP), DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck")]
        public IDiagnosticResult ContainsIncorrectDataInCDP()
        {
            List<Tuple<string, int>> results = new List<Tuple<string, int>>();

            using (var connection = DatabaseFunctions.CreateConnection())
            {
                // The inner DISTINCT collapses repeated IP/device pairs, so the count is the
                // number of different device IDs per IP. NULL IPs are grouped and shown as 'NULL'
                // through isnull, which keeps GetString from reading DBNull. There is no ORDER BY,
                // so row order is unspecified.
                using (var cmd = new SqlCommand(@"select isnull(IpAddress, 'NULL'), Count(DeviceID) as cnt from (select distinct IPAddress, DeviceID from dbo.NodeCiscoCdpEntries) t
group by IpAddress
Having Count(DeviceID) > 1", connection))
                {
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            results.Add(new Tuple<string, int>(reader.GetString(0), reader.GetInt32(1)));
                        }
                    }
                }
            }

            if (results.Any())
            {
                string wrongResults = string.Join(Environment.NewLine, results.Select(x => $"  {x.Item1} ({x.Item2})"));
                var diagnosticResult = Warning(string.Format(Resources.ContainsIncorrectDataInCDPWarningMessage, results.Count, wrongResults, Environment.NewLine));
                diagnosticResult.Resolution = Resources.ContainsIncorrectDataInCDPResolution;
                return diagnosticResult;
            }

            return Success(Resources.ContainsIncorrectDataInCDPSuccessMessage);
        }

        [Diagnostic(typeof(Resources), nameof(Resources.ContainsIncorrectDataInLLDP), DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck")]
        public IDiagnosticResult ContainsIncorrectDataInLLDP()
        {
            // The second tuple item is the node's IP text rather than a count, so rows appear as
            // caption followed by IP in parentheses.
            List<Tuple<string, string>> results = new List<Tuple<string, string>>();

            using (var connection = DatabaseFunctions.CreateConnection())
            {
                // The query matches LLDP remote IPs to the nodes owning them and groups by matched
                // node and remote system name, keeping the lowest reporting NodeID. The window SUM
                // runs after grouping, so it counts distinct remote names per matched node. For
                // example, if two neighbours report node 7's IP under names A and B, both groups
                // get recordCount 2, and both reporting nodes' captions and IPs are listed.
                using (var cmd = new SqlCommand(@"SELECT DISTINCT Caption, IP_Address From NodesData nd
 INNER JOIN 
 (SELECT MIN(lldp.NodeID) srcNodeID , nip.NodeID, lldp.RemoteSystemName, SUM(1) OVER (PARTITION BY nip.NodeID) as recordCount
  FROM NodeLldpEntries lldp
  INNER JOIN NodeIPAddresses nip ON nip.IPAddress = lldp.RemoteIpAddress
  GROUP BY nip.NodeID, lldp.RemoteSystemName) AS wrongData ON nd.NodeID = wrongData.srcNodeID
WHERE wrongData.recordCount > 1", connection))
                {
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            results.Add(new Tuple<string, string>(reader.GetString(0), reader.GetString(1)));
                        }
                    }
                }
            }

            if (results.Any())
            {
                string wrongResults = string.Join(Environment.NewLine, results.Select(x => $"  {x.Item1} ({x.Item2})"));
                var diagnosticResult = Warning(string.Format(Resources.ContainsIncorrectDataInLLDPWarningMessage, results.Count, wrongResults, Environment.NewLine));
                diagnosticResult.Resolution = Resources.ContainsIncorrectDataInLLDPResolution;
                return diagnosticResult;
            }

            return Success(Resources.ContainsIncorrectDataInLLDPSuccessMessage);
        }
    }
}
