/*
 * Runs four topology checks on a pair of nodes: last topology update time, L2 poller assignment,
 * L3 poller assignment and L2 connections taken from bridge table data. Each check first validates
 * the two node ids and then queries the injected DAL. It renders the returned rows as HTML tables
 * through a ResponseBuilder and maps what it finds to a diagnostic status. The DAL is the only
 * state the checks share, so they can run in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Core.Builders;
using ValteMex.Orion.ActiveDiagnostics.Core.TableFormatters;
using ValteMex.Orion.TopologyDiagnostics.Dals;
using ValteMex.Orion.TopologyDiagnostics.Helpers;
using ValteMex.Orion.TopologyDiagnostics.Models;
using ValteMex.Orion.TopologyDiagnostics.SwitchBuilder;
using ValteMex.Orion.TopologyDiagnostics.Strings;

namespace ValteMex.Orion.TopologyDiagnostics.Suites
{
    [DiagnosticSuite(typeof(Resources), nameof(Resources.LayersTopologyTestSuite_Name), EngineOptions = SuiteExecutionEngineOptions.Main, ExecutionOptions = SuiteExecutionScenarioOptions.OrionTopologyDiagnosticsPage)]
    public class LayersSuite : DiagnosticSuite
    {
        private readonly ITopologyDiagnosticsDal _topologyDiagnosticsDal;

        public LayersSuite(ITopologyDiagnosticsDal topologyDiagnosticsDal)
        {
            // Rejecting a null DAL here makes construction fail at once instead of every check
            // failing later with a null reference.
            _topologyDiagnosticsDal = topologyDiagnosticsDal ?? throw new ArgumentNullException(nameof(topologyDiagnosticsDal));
        }

        [Diagnostic(typeof(Resources), nameof(Resources.TopologyTests_LastTopologyUpdateTime), EngineOptions = SuiteExecutionEngineOptions.Main, ExecutionOptions = SuiteExecutionScenarioOptions.OrionTopologyDiagnosticsPage, Priority = 2)]
        public IDiagnosticResult CheckLastTopologyUpdateTime([FromArgs(0)] int sourceNodeId, [FromArgs(1)] int destinationNodeId)
        {
            // Validation runs before the DAL query, so invalid ids never reach the database.
            ValidationHelper.ValidateNodeIds(sourceNodeId, destinationNodeId);
            var result = _topologyDiagnosticsDal.GetLastUpdateTopologyInfo(sourceNodeId, destinationNodeId).ToList();
            // No rows means there is nothing to judge, so the result is Unknown rather than
            // Failure.
            if (result.IsNullOrEmpty())
            {
                return new DiagnosticResult
                {
                    CurrentStatus = DiagnosticStatus.Unknown,
                    Explanation = Resources.TopologyTests_LastTopologyUpdateTime_Unknown
                };
            }

            var responseBuilder = new ResponseBuilder().AddTable(result, new HtmlTableFormatter<MappedNodes>());
            // Outdated is a string compared without regard to case, so "True" or "TRUE" counts but
            // "1" or null does not. A single outdated row fails the whole check.
            if (result.Any(m => "true".Equals(m.Outdated, StringComparison.OrdinalIgnoreCase)))
            {
                // The failure keeps the table, so the outdated rows are visible next to the
                // resolution.
                return FailureWithResolution(responseBuilder.BuildResult(), Resources.TopologyTests_LastTopologyUpdateTime_Failure);
            }

            // On success the message is appended after the table, not before it.
            responseBuilder.AddText(Resources.TopologyTests_LastTopologyUpdateTime_Success);
            return Success(responseBuilder.BuildResult());
        }

        [Diagnostic(typeof(Resources), nameof(Resources.L2TopologyPollersAssigned_TestName), KnowledgeBaseId = "SF9073", Priority = 3)]
        public IDiagnosticResult CheckIfL2TopologyPollersAssigned([FromArgs(0)] int sourceNodeId, [FromArgs(1)] int destinationNodeId)
        {
            ValidationHelper.ValidateNodeIds(sourceNodeId, destinationNodeId);
            var pollers = _topologyDiagnosticsDal.GetL2TopologyPollers(sourceNodeId, destinationNodeId).ToList();
            // This Failure result is built up front and shared by two paths. With no pollers it is
            // returned with no explanation; with only disabled pollers it gets the poller table as
            // its explanation.
            var diagResult = new DiagnosticResult
            {
                CurrentStatus = DiagnosticStatus.Failure,
                Resolution = Resources.L2TopologyPollersAssigned_Failure,
                KnowledgeBaseId = "SF9073"
            };
            // No L2 pollers on either node: Failure with a resolution and no explanation.
            if (!pollers.Any())
                return diagResult;

            var responseBuilder = new ResponseBuilder();
            var formatter = new HtmlTableFormatter<TopologyPoller>();
            // Enabled is nullable and null counts as disabled. One enabled poller on either node
            // is enough for Success; both nodes are not required.
            if (pollers.Any(t => t.Enabled.GetValueOrDefault()))
            {
                responseBuilder.AddText(Resources.L2TopologyPollersAssigned_Success);
                responseBuilder.AddText(Resources.L2TopologyPollersAssigned_Success_Text, sourceNodeId);
                // On success the rows are split into one captioned table per node. A row whose
                // NetObjectId matches neither node appears in neither table.
                responseBuilder.AddTable(pollers.Where(r => r.NetObjectId == sourceNodeId), formatter);
                responseBuilder.AddText(Resources.L2TopologyPollersAssigned_Success_Text, destinationNodeId);
                responseBuilder.AddTable(pollers.Where(r => r.NetObjectId == destinationNodeId), formatter);
                return Success(responseBuilder.BuildResult());
            }

            // On failure all rows go into one table without a split by node.
            responseBuilder.AddTable(pollers, formatter);
            diagResult.Explanation = responseBuilder.BuildResult();
            return diagResult;
        }

        [Diagnostic(typeof(Resources), nameof(Resources.L3TopologyPollersAssigned_TestName), KnowledgeBaseId = "SF9073", Priority = 4)]
        public IDiagnosticResult CheckIfL3TopologyPollersAssigned([FromArgs(0)] int sourceNodeId, [FromArgs(1)] int destinationNodeId)
        {
            ValidationHelper.ValidateNodeIds(sourceNodeId, destinationNodeId);
            var pollers = _topologyDiagnosticsDal.GetL3TopologyPollers(sourceNodeId, destinationNodeId).ToList();
            // Splitting by node lets each node get its own caption and table below.
            var pollersBySrcNode = pollers.Where(p => p.NetObjectId == sourceNodeId).ToList();
            var pollersByDestNode = pollers.Where(p => p.NetObjectId == destinationNodeId).ToList();
            var formatter = new HtmlTableFormatter<TopologyPoller>();

            var responseBuilder = new ResponseBuilder();
            // A caption and table are added only for a node that has rows, so the explanation is
            // empty when no L3 pollers exist.
            if (pollersBySrcNode.Any())
            {
                responseBuilder.AddText(Resources.L3TopologyPollersAssigned_TableCaption, sourceNodeId);
                responseBuilder.AddTable(pollersBySrcNode, formatter);
            }
            if (pollersByDestNode.Any())
            {
                responseBuilder.AddText(Resources.L3TopologyPollersAssigned_TableCaption, destinationNodeId);
                responseBuilder.AddTable(pollersByDestNode, formatter);
            }

            var explanation = responseBuilder.BuildResult();
            // The switch value is the number of distinct nodes with at least one poller whose
            // Enabled is exactly true. For example, two enabled pollers on the source and none on
            // the destination give 1.
            var switchBuilder = Switch.On<int, IDiagnosticResult>(pollers.Where(p => p.Enabled == true).Select(p => p.NetObjectId).Distinct().Count(), null);
            // Both nodes have an enabled L3 poller, so the result is Success, with the tables
            // below the message.
            switchBuilder
                .Case(count => count == 2)
                .Return(DiagnosticResultBuilder.Success()
                    .AppendExplanationLine(Resources.L3TopologyPollersAssigned_Success)
                    .AppendExplanationLine()
                    .AppendExplanationLine(explanation)
                    .Build())
                .Break();
            // Only one node has an enabled poller, so the result is a Warning that still carries
            // the resolution and knowledge base id.
            switchBuilder
                .Case(count => count == 1)
                .Return(DiagnosticResultBuilder.Warning()
                    .AppendExplanationLine(Resources.L3TopologyPollersAssigned_Warning)
                    .AppendExplanationLine()
                    .AppendExplanationLine(explanation)
                    .AppendResolutionLine(Resources.L3TopologyPollersAssigned_Resolution)
                    .SetKnowledgeBaseId("SF9073")
                    .Build()
                )
                .Break();
            // Default covers a count of 0. An empty explanation is passed as null rather than as
            // an empty string.
            switchBuilder
                .Default()
                .Return(DiagnosticResultBuilder.Failure()
                    .AppendExplanation(string.IsNullOrEmpty(explanation) ? null : explanation)
                    .AppendResolutionLine(Resources.L3TopologyPollersAssigned_Resolution)
                    .SetKnowledgeBaseId("SF9073")
                    .Build()
                );


            // Returns the result set by the first case whose predicate matched the count.
            return switchBuilder.GetResult();
        }

        [Diagnostic(typeof(Resources), nameof(Resources.TopologyConnectionBasedOnBridgeTableData_TestName),
            Priority = 5)]
        public IDiagnosticResult CheckConnectionBasedOnBridgeTableData([FromArgs(0)] int sourceNodeId,
            [FromArgs(1)] int destinationNodeId)
        {
            ValidationHelper.ValidateNodeIds(sourceNodeId, destinationNodeId);
            List<NodeL2Connection> l2Connections =
                _topologyDiagnosticsDal.GetNodeL2Connections(sourceNodeId, destinationNodeId).ToList();
            ResponseBuilder responseBuilder = new ResponseBuilder();
            // Any L2 connection row between the nodes counts as Success, and its table is shown
            // before the message.
            if (l2Connections.Any())
            {
                responseBuilder.AddTable(l2Connections, new HtmlTableFormatter<NodeL2Connection>())
                    .AddText(Resources.TopologyConnectionBasedOnBridgeTableData_Success_Message);
                return Success(responseBuilder.BuildResult());
            }

            // The builder has nothing added on this path, so the failure carries only the empty
            // build result and the resolution message.
            return FailureWithResolution(responseBuilder.BuildResult(),
                Resources.TopologyConnectionBasedOnBridgeTableData_Fail_Message);
        }
    }
}
