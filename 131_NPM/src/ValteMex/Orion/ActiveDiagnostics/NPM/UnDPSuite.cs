/*
 * Runs three diagnostics over custom poller assignments and the pollers they depend on, and turns
 * each finding into a Success, Warning or Failure result. FindUnDPWithoutStatus opens a system
 * information service connection and lists the names of assignments whose Status is 0. The other
 * two checks each build a fresh dependency map through the lazily created DependencyMapGenerator.
 * They walk every poller that has assignments and compare its assignments with those of its
 * dependency pollers on the same node and interface. Findings build up in a StringBuilder, and a
 * flag set at the first finding decides between Warning and Success.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;

using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Strings;

using ValteMex.InformationService.InformationServiceClient;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.ActiveDiagnostics.NPM.UnDP.Helpers;
using ValteMex.Orion.ActiveDiagnostics.NPM.UnDP.Entities;
using ExecutionContext = ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;

[assembly: DiagnosticPlugin("NPM")]

namespace ValteMex.Orion.ActiveDiagnostics.NPM
{
    /// <summary>
    /// Diagnostic Suite For UnDP
    /// </summary>
    [DiagnosticSuite(typeof(Resources), "LIBCODE_LH0_1")]
    public class UnDPSuite : DiagnosticSuite
    {
      /// <summary>
      /// Backing field for the generator property; it stays null until the property is first read
      /// or set.
      /// </summary>
      private DependencyMapGenerator dependencyMapGenerator;

        /// <summary>
        /// The getter creates a generator on first read, so a different generator can be supplied
        /// through the setter before any check runs. Setting null makes the next read create a new
        /// default one.
        /// </summary>
        public DependencyMapGenerator DependencyMapGenerator
        {
            get
            {
                if (dependencyMapGenerator == null)
                {
                    dependencyMapGenerator = new DependencyMapGenerator();
                }
                return dependencyMapGenerator;
            }
            set
            {
                dependencyMapGenerator = value;
            }
        }
        /// <summary>
        /// This diagnostic checks if there are any transformed polling assignments present
        /// in the Orion database that are not working (i.e. they are missing their status). 
        /// This diagnostic identifies transformed polling assignments that have
        /// the following:
        /// - No status root transformed polling assignment present in the Orion Node Details page.
        /// </summary>
        /// <returns>Result of the diagnostic</returns>
        [Diagnostic(typeof(Resources), "LIBCODE_LH0_2", ExecutionOptions = ExecutionContext.SuiteExecutionScenarioOptions.DefaultKnowledgebaseAsset, DependsOn = "SWISDiagnosticSuite.VerifySwisV3Connections")]
        public IDiagnosticResult FindUnDPWithoutStatus()
        {
            // Declared outside the try so that a connection that cannot be created returns Failure
            // with the exception message before any query runs.
            InformationServiceConnection swis = null;
            try
            {
                swis = InformationServiceConnectionProvider.CreateSystemConnectionV3();
            }
            catch (Exception exc)
            {
                return Failure(String.Format(Resources.SWISConnectionFailureMessage, exc.Message));
            }

            try
            {
                // Joins each assignment to its poller to get the poller's unique name, and keeps
                // only the rows with Status 0, which are treated as having no status.
                var query = "SELECT a.CustomPollerAssignmentID, a.AssignmentName, a.CustomPollerID, a.NodeID, a.InterfaceID, a.Status, cp.UniqueName\r\n" +
                    "FROM Orion.NPM.CustomPollerAssignment a\r\n" +
                    "JOIN Orion.NPM.CustomPollers cp ON cp.CustomPollerID = a.CustomPOllerId\r\n" +
                    "WHERE a.Status = 0";
                var dataTable = ExecuteQuery(swis, query);

                if (dataTable != null)
                {
                    if (dataTable.Rows.Count > 0)
                    {

                        var sb = new StringBuilder();


                        // Deferred query that yields one assignment name per row. It is enumerated
                        // again by each Count() call and by the loop below.
                        var resourcesWithoutStateData = dataTable.Rows.Cast<DataRow>()
                                                           .Select(row => Convert.ToString(row["AssignmentName"]));

                        // Always true here, because Rows.Count is above zero and Select keeps one
                        // entry per row.
                        if (resourcesWithoutStateData.Count() > 0)
                        {
                            // The count goes into the header; for example, 3 rows give a count of
                            // 3 followed by the three names, each indented two spaces.
                            sb.AppendFormat(
                                Resources.LIBCODE_LH0_11,
                                resourcesWithoutStateData.Count());
                            sb.AppendLine();

                            sb.AppendLine(Resources.LIBCODE_LH0_12);
                            foreach (var resourcesWithoutState in resourcesWithoutStateData)
                            {
                                sb.Append("  ");
                                sb.AppendLine(resourcesWithoutState);
                            }
                        }

                        // Non-working assignments are reported as a Warning that carries
                        // resolution text, not as a Failure.
                        var result = Warning(sb.ToString());
                        result.Resolution = Resources.Npm_nonWorkingUndpResolution;

                        return result;
                    }

                    return Success(Resources.UnDPAssignmentsWorkProperly);
                }
            }
            catch (Exception exc)
            {
                // Errors from the query itself are reported with the same connection-failure
                // message as errors from creating the connection.
                return Failure(String.Format(Resources.SWISConnectionFailureMessage, exc.Message));
            }

            return null;
        }

        /// <summary>
        /// Diagnostic for checking the poll intervals of the UnDPs and dependencies
        /// </summary>
        /// <returns>Result of the diagnostic</returns>
        [Diagnostic(typeof(Resources), "UnDPSuite_CheckPollIntervalMismatches", ExecutionOptions = ExecutionContext.SuiteExecutionScenarioOptions.DefaultKnowledgebaseAsset, DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck")]
        public IDiagnosticResult CheckUnDPPollIntervals()
        {
            // The map is rebuilt on every call, so this check never reuses results from another
            // check.
            var dependencyMap = DependencyMapGenerator.BuildCustomPollerDependencyMap();

            var errorsFound = false;
            var builder = new StringBuilder();
            new FormulaParser();
            builder.AppendLine(Resources.Npm_transformedUndpIntervalsDescription);
            builder.AppendLine(Resources.LIBCODE_LH0_4);
            // Pollers with no assignments are skipped, because they have nothing to compare.
            foreach (var customPoller in dependencyMap.Where(p => p.Assignments.Count > 0))
            {
                foreach (var assignment in customPoller.Assignments)
                {
                    {
                        foreach (var depPoller in customPoller.Dependencies)
                        {
                            // The dependency assignment must be on the same node and interface.
                            // For example, an assignment on node 5, interface 12 polling every 5
                            // is paired with the dependency's node 5, interface 12 assignment
                            // polling every 10, and that pair adds one line. When no dependency
                            // assignment matches, nothing is reported here.
                            var matchingAssignment = depPoller.Assignments.FirstOrDefault(
                                    dependencyAssignment => dependencyAssignment.NodeId == assignment.NodeId && dependencyAssignment.InterfaceId == assignment.InterfaceId);

                            if (matchingAssignment != null && matchingAssignment.PollInterval != assignment.PollInterval)
                            {
                                errorsFound = true;
                                builder.Append("  ");
                                builder.AppendFormat(Resources.LIBCODE_LH0_3, assignment.Name, assignment.PollInterval, matchingAssignment.Name, matchingAssignment.PollInterval);
                                builder.AppendLine();
                            }
                        }
                    }
                }
            }

            // The header lines written before the loop are discarded unless at least one mismatch
            // was found.
            if (errorsFound)
            {
                var result = Warning(builder.ToString());
                result.Resolution = Resources.Npm_transformedUndpIntervalsResolution;
                return result;
            }

            return Success(Resources.Npm_transformedUndpIntervalsSuccess);
        }

        /// <summary>
        /// Diagnostic for checking that the UnDPs' formulas and assignments match those of their dependencies
        /// </summary>
        /// <returns>Result of the diagnostic</returns>
        [Diagnostic(typeof(Resources), "UnDPSuite_CheckAssignmentMismatches", ExecutionOptions = ExecutionContext.SuiteExecutionScenarioOptions.DefaultKnowledgebaseAsset, DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck")]
        public IDiagnosticResult CheckUndpMatchingAssignments()
        {
            var dependencyMap = DependencyMapGenerator.BuildCustomPollerDependencyMap();

            var errorsFound = false;
            var builder = new StringBuilder();
            var parser = new FormulaParser();
            var customPollersWithAssignments = dependencyMap
                .Where(p => p.Assignments.Count > 0);

            builder.AppendLine(Resources.LIBCODE_LH0_5);
            foreach (var customPoller in customPollersWithAssignments)
            {
                // Gets the identifiers that the poller's formula refers to; these are expected to
                // correspond to the names of its dependencies.
                var parsedIdentifiers = parser.Parse(customPoller.Formula); 

                // Only a difference in count triggers the name comparison. For example, a formula
                // naming three identifiers against two dependencies lists every distinct
                // identifier that matches no dependency name, ignoring case.
                if (customPoller.Dependencies.Count != parsedIdentifiers.Count())
                {
                    var mismatchedIdentifiers = parsedIdentifiers.Except(
                        customPoller.Dependencies.Select(p => p.Name),
                        StringComparer.OrdinalIgnoreCase);

                    errorsFound = true;
                    // A single unmatched identifier uses the singular message. Any other number
                    // quotes and comma-joins the names, as in "a", "b".
                    if (mismatchedIdentifiers.Count() == 1)
                    {
                        builder.AppendLine(string.Format(Resources.LIBCODE_LH0_10, customPoller.Name, mismatchedIdentifiers.First()));
                    }
                    else
                    {
                        builder.AppendLine(string.Format(Resources.LIBCODE_LH0_9, customPoller.Name, string.Join(", ", mismatchedIdentifiers.Select(name => string.Format("\"{0}\"", name)).ToArray())));
                    }
                }

                foreach (var assignment in customPoller.Assignments)
                {
                    {
                        foreach (var depPoller in customPoller.Dependencies)
                        {
                            // Every dependency poller must have an assignment on the same node and
                            // interface as this assignment. Each missing pair adds a line naming
                            // the assignment, the dependency and the net object from GetNetObject.
                            var matchingAssignment = depPoller.Assignments.Any(
                                    dependencyAssignment => dependencyAssignment.NodeId == assignment.NodeId && dependencyAssignment.InterfaceId == assignment.InterfaceId);

                            if (!matchingAssignment)
                            {
                                errorsFound = true;
                                builder.AppendLine(string.Format(Resources.LIBCODE_LH0_8, assignment.Name, depPoller.Name, GetNetObject(assignment.NodeId, assignment.InterfaceId)));
                            }
                        }
                    }
                }
            }

            if (errorsFound)
            {
                // Unlike the other two checks, this Warning is returned without resolution text.
                return Warning(builder.ToString());
            }

            return Success();
        }

        /// <summary>
        /// Builds the net object reference shown in messages. An interfaceId of 7 gives "I:7", and
        /// an interfaceId of zero or below falls back to the node, so node 3 gives "N:3".
        /// </summary>
        internal string GetNetObject(int nodeId, int interfaceId)
        {
            if (interfaceId > 0)
            {
                return string.Format("I:{0}", interfaceId);
            }
            return string.Format("N:{0}", nodeId);
        }

        /// <summary>
        /// Runs the query through an adapter into a new table and returns that table, even when it
        /// is empty. Exceptions are not caught here and reach the caller's catch block.
        /// </summary>
        private static DataTable ExecuteQuery(InformationServiceConnection connection, string query)
        {
            var adapter = new InformationServiceDataAdapter(new InformationServiceCommand(query, connection));
            var table = new DataTable();
            adapter.Fill(table);
            return table;
        }

        /// <summary>
        /// Runs the query only to capture what it throws. It returns that exception, or null when
        /// the query succeeds, and discards the filled table.
        /// </summary>
        private static Exception GetQueryError(InformationServiceConnection swis, string query)
        {
            try
            {
                var adapter = new InformationServiceDataAdapter(new InformationServiceCommand(query, swis));
                var table = new DataTable();
                adapter.Fill(table);
            }
            catch (Exception e)
            {
                return e;
            }

            return null;
        }
    }

}
