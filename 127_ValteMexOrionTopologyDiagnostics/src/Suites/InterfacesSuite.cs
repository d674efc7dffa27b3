/*
 * Runs two diagnostics on the topology connections between a source and a destination node. Each
 * check validates the node ids, loads the connections between them through the DAL and renders
 * them as an HTML table. The first check passes when any connection exists. The second feeds the
 * list through a switch of cases to choose a status and a resolution line. The service provider
 * given to the constructor is passed to that switch.
 */
using System;
using System.Linq;

using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Core.Builders;
using ValteMex.Orion.ActiveDiagnostics.Core.TableFormatters;
using ValteMex.Orion.TopologyDiagnostics.Dals;
using ValteMex.Orion.TopologyDiagnostics.Helpers;
using ValteMex.Orion.TopologyDiagnostics.Models;
using ValteMex.Orion.TopologyDiagnostics.ConnectionInterfacesTopologyDataCases;
using ValteMex.Orion.TopologyDiagnostics.SwitchBuilder;
using ValteMex.Orion.TopologyDiagnostics.Strings;

namespace ValteMex.Orion.TopologyDiagnostics.Suites
{
    [DiagnosticSuite(typeof(Resources), "InterfacesTopologyTestSuite_Name", EngineOptions = SuiteExecutionEngineOptions.Main, ExecutionOptions = SuiteExecutionScenarioOptions.OrionTopologyDiagnosticsPage)]
    public class InterfacesSuite : DiagnosticSuite
    {
        private readonly ITopologyDiagnosticsDal _topologyDiagnosticsDal;
        private readonly IServiceProvider _serviceProvider;

        public InterfacesSuite(ITopologyDiagnosticsDal topologyDiagnosticsDal, IServiceProvider serviceProvider)
        {
            // Both dependencies are checked here, so the diagnostics below can use them without
            // null checks.
            _topologyDiagnosticsDal = topologyDiagnosticsDal ?? throw new ArgumentNullException(nameof(topologyDiagnosticsDal));
            _serviceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
        }

        [Diagnostic(typeof(Resources), "TopologyConnectionBetweenNodes_TestName", Priority = 0)]
        public IDiagnosticResult CheckConnectionsBetweenNodes([FromArgs(0)] int sourceNodeId, [FromArgs(1)] int destinationNodeId)
        {
            // Runs before the DAL query, so the query only sees ids that have been validated.
            ValidationHelper.ValidateNodeIds(sourceNodeId, destinationNodeId);

            // ToList reads the DAL result once, so the Any check and the table use the same rows.
            var connections = _topologyDiagnosticsDal.GetConnectionBetweenNodes(sourceNodeId, destinationNodeId).ToList();

            var responseBuilder = new ResponseBuilder();

            if (connections.Any())
            {
                // The table and the success text are added only when there is at least one
                // connection row.
                responseBuilder.AddTable(connections, new HtmlTableFormatter<TopologyConnection>())
                    .AddText(Resources.TopologyConnectionBetweenNodes_Success);

                return Success(responseBuilder.BuildResult());
            }

            // On failure the builder holds no table or text, so the result carries only the
            // resolution.
            return FailureWithResolution(responseBuilder.BuildResult(),
                Resources.TopologyConnectionBetweenNodes_Failure_Resolution);
        }

        [Diagnostic(typeof(Resources), "TopologyConnectionInterfacesAssigned_TestName", Priority = 1)]
        public IDiagnosticResult CheckIfInterfacesAreAssignedToNodes([FromArgs(0)] int sourceNodeId, [FromArgs(1)] int destinationNodeId)
        {
            ValidationHelper.ValidateNodeIds(sourceNodeId, destinationNodeId);

            var connections = _topologyDiagnosticsDal.GetConnectionBetweenNodes(sourceNodeId, destinationNodeId).ToList();

            // Every case below starts from this builder, whose explanation already holds the
            // connection table, even when the table is empty.
            var resultBuilder = DiagnosticResultBuilder.New()
                .SetExplanation(new ResponseBuilder()
                    .AddTable(connections, new HtmlTableFormatter<TopologyConnection>())
                    .BuildResult());

            var switchBuilder = Switch.On(connections, resultBuilder)
                .UseServiceProvider(_serviceProvider);

            // An empty connection list gives Unknown rather than Failure, because there are no
            // interfaces to judge.
            switchBuilder.Case(_ => !_.Any())
                .Return(DiagnosticResultBuilder.Unknown().SetExplanation(Resources.TopologyConnectionInterfacesAssigned_Unknown_Message))
                .Break();
            switchBuilder.Case<BothInterfacesAssignedCase>()
                .Return(context => context.Result.SetStatus(DiagnosticStatus.Success).AppendExplanationLine(Resources.TopologyConnectionInterfacesAssigned_Success_Message))
                .Break();
            // The resolution joins the Fail_1 and Fail_3 messages through the Fail_4 format. Those
            // are the same two lines the single L3 and L2 cases below use on their own.
            switchBuilder.Case<L2AndL3CrossedRecordsExistCase>()
                .Return(context => context.Result.SetStatus(DiagnosticStatus.Failure).AppendResolutionLine(String.Format(Resources.TopologyConnectionInterfacesAssigned_Fail_4_Message, Resources.TopologyConnectionInterfacesAssigned_Fail_1_Message, Resources.TopologyConnectionInterfacesAssigned_Fail_3_Message)))
                .Break();
            switchBuilder.Case<L3CrossedRecordsExistCase>()
                .Return(context => context.Result.SetStatus(DiagnosticStatus.Failure).AppendResolutionLine(Resources.TopologyConnectionInterfacesAssigned_Fail_1_Message))
                .Break();
            switchBuilder.Case<L2CrossedRecordsExistCase>()
                .Return(context => context.Result.SetStatus(DiagnosticStatus.Failure).AppendResolutionLine(Resources.TopologyConnectionInterfacesAssigned_Fail_3_Message))
                .Break();
            // Fail_2 is the resolution for any outcome that none of the cases above produced.
            switchBuilder.Default()
                .Return(context => context.Result.SetStatus(DiagnosticStatus.Failure).AppendResolutionLine(Resources.TopologyConnectionInterfacesAssigned_Fail_2_Message));

            // The switch's result is a builder, so Build turns it into the returned diagnostic
            // result.
            return switchBuilder.GetResult().Build();
        }
    }
}
