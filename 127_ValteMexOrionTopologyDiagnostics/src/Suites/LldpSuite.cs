/*
 * Runs the LLDP connection check between a source and a destination node. It fetches the LLDP
 * records for the pair, puts them in the explanation as an HTML table, and then walks an ordered
 * chain of cases to set the status. Empty data gives Unknown and
 * LldpBothInterfaceTypesAreAllowedCase gives Success. The interface cases give Warning with
 * resolution hints, and the remaining cases give Failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Core.Builders;
using ValteMex.Orion.ActiveDiagnostics.Core.TableFormatters;
using ValteMex.Orion.TopologyDiagnostics.Dals;
using ValteMex.Orion.TopologyDiagnostics.Helpers;
using ValteMex.Orion.TopologyDiagnostics.LldpTopologyDataCases;
using ValteMex.Orion.TopologyDiagnostics.Models;
using ValteMex.Orion.TopologyDiagnostics.SwitchBuilder;
using ExecutionContext = ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using Resources = ValteMex.Orion.TopologyDiagnostics.Strings.Resources;

namespace ValteMex.Orion.TopologyDiagnostics.Suites
{
    [DiagnosticSuite(typeof(Resources), "LldpTopologyTestSuite_Name",
        EngineOptions = ExecutionContext.SuiteExecutionEngineOptions.Main,
        ExecutionOptions = ExecutionContext.SuiteExecutionScenarioOptions.OrionTopologyDiagnosticsPage)]
    public class LldpSuite : DiagnosticSuite
    {
        private readonly ITopologyDiagnosticsDal _topologyDiagnosticsDal;
        private readonly IServiceProvider _serviceProvider;

        /// <summary>
        /// Both dependencies are required; a null argument throws ArgumentNullException.
        /// </summary>
        public LldpSuite(ITopologyDiagnosticsDal topologyDiagnosticsDal, IServiceProvider serviceProvider)
        {
            _topologyDiagnosticsDal = topologyDiagnosticsDal ?? throw new ArgumentNullException(nameof(topologyDiagnosticsDal));
            _serviceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider)); ;
        }

        [Diagnostic(typeof(Resources), "LldpDataCheck_TestName", Priority = 8)]
        public IDiagnosticResult CheckLldpConnectionInformation([FromArgs(0)] int sourceNodeId, [FromArgs(1)] int destinationNodeId)
        {
            // The node IDs are validated before any data is fetched.
            ValidationHelper.ValidateNodeIds(sourceNodeId, destinationNodeId);

            // The records are materialized once, so the table and every case evaluate the same
            // list.
            List<LldpTopologyDataRecord> data = _topologyDiagnosticsDal.GetLldpConnectionInformation(sourceNodeId, destinationNodeId).ToList();

            // The prepared result starts with the full record table as its explanation, and the
            // cases then add a status and resolution lines to it.
            DiagnosticResultBuilder result = DiagnosticResultBuilder.New()
                .SetExplanation(
                    new ResponseBuilder()
                        .AddTable(data, new HtmlTableFormatter<LldpTopologyDataRecord>(), true)
                        .BuildResult());

            // The service provider is handed to the switch; typed cases such as
            // LldpAnyInterfaceTypeNotAllowedCase take a configuration provider in their
            // constructor.
            ISwitchBuilder<List<LldpTopologyDataRecord>, DiagnosticResultBuilder> switchBuilder = Switch.On(data, result)
                .UseServiceProvider(_serviceProvider);

            // Empty data is checked first and returns a newly created Unknown builder with its own
            // explanation instead of the prepared result.
            switchBuilder.Case(r => !r.Any()).Return(DiagnosticResultBuilder.Unknown().SetExplanation(Resources.LldpDataCheck_Unknown)).Break();
            switchBuilder.Case<LldpBothInterfaceTypesAreAllowedCase>().Return(context => context.Result
                .SetStatus(DiagnosticStatus.Success)
                .AppendExplanationLine(Resources.LldpDataCheck_Success)).Break();
            // The five warning cases end without Break, and each one that applies sets Warning and
            // appends its own resolution line, two of them also setting a knowledge base ID.
            switchBuilder.Case<LldpAnyInterfaceTypeNotAllowedCase>().Return(context => context.Result
                .SetStatus(DiagnosticStatus.Warning)
                .AppendResolutionLine(Resources.LldpDataCheck_Warning_1));
            switchBuilder.Case<LldpSourceInterfaceIsMissingCase>().Return(context => context.Result
                .SetStatus(DiagnosticStatus.Warning)
                .AppendResolutionLine(Resources.LldpDataCheck_Warning_2)
                .SetKnowledgeBaseId("SF9805"));
            switchBuilder.Case<LldpTargetInterfaceIsMissingCase>().Return(context => context.Result
                .SetStatus(DiagnosticStatus.Warning)
                .AppendResolutionLine(Resources.LldpDataCheck_Warning_3)
                .SetKnowledgeBaseId("SF9805"));
            switchBuilder.Case<LldpSourceInterfaceIsMissingAndTargetInterfaceNotAllowedCase>().Return(context => context.Result
                .SetStatus(DiagnosticStatus.Warning)
                .AppendResolutionLine(Resources.LldpDataCheck_Warning_4));
            switchBuilder.Case<LldpTargetInterfaceIsMissingAndSourceInterfaceNotAllowedCase>().Return(context => context.Result
                .SetStatus(DiagnosticStatus.Warning)
                .AppendResolutionLine(Resources.LldpDataCheck_Warning_5));
            // The result is built here only to read its current status; if any warning case set
            // Warning, the chain stops, so the failure cases are reached only when no warning
            // applied.
            switchBuilder.Case(context => context.Result.Build().CurrentStatus == DiagnosticStatus.Warning).Break();
            switchBuilder.Case<LldpAllMatchesByTargetNodeAreFalseCase>().Return(context => context.Result
                .SetStatus(DiagnosticStatus.Failure)
                .AppendResolutionLine(Resources.LldpDataCheck_Failure_1)).Break();
            switchBuilder.Case<LldpAllRemoteSysNamesAreNotValidCase>().Return(context => context.Result
                .SetStatus(DiagnosticStatus.Failure)
                .AppendResolutionLine(Resources.LldpDataCheck_Failure_2)).Break();
            // When no earlier case ends the chain, the result becomes a Failure with the generic
            // third failure hint.
            switchBuilder.Default().Return(context => context.Result
                .SetStatus(DiagnosticStatus.Failure)
                .AppendResolutionLine(Resources.LldpDataCheck_Failure_3));

            // The builder chosen by the switch is built into the final diagnostic result.
            return switchBuilder.GetResult().Build();
        }
    }
}
