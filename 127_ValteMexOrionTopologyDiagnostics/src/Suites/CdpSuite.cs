/*
 * Defines a diagnostic suite with two checks on a pair of node IDs, each reading CDP data through
 * the topology diagnostics DAL. The duplicates check filters, sorts and caps rows by a row limit
 * from settings, then reports success when nothing remains or a failure with an HTML table
 * otherwise. The connection check starts from a table of all records and runs it through the
 * switch builder, where ordered case classes, created through the injected service provider, set
 * the status and append resolution lines.
 */
using System;
using System.Linq;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Core.Builders;
using ValteMex.Orion.ActiveDiagnostics.Core.TableFormatters;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Topology.Framework.Features;
using ISettingsDAL = ValteMex.Orion.Core.Common.ISettingsDAL;
using IServiceProvider = System.IServiceProvider;
using ValteMex.Orion.TopologyDiagnostics.CdpTopologyDataCases;
using ValteMex.Orion.TopologyDiagnostics.Dals;
using ValteMex.Orion.TopologyDiagnostics.Helpers;
using ValteMex.Orion.TopologyDiagnostics.Models;
using ValteMex.Orion.TopologyDiagnostics.Strings;
using ValteMex.Orion.TopologyDiagnostics.SwitchBuilder;
using ExecutionContext = ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;

namespace ValteMex.Orion.TopologyDiagnostics.Suites
{
    [DiagnosticSuiteAttribute(typeof(Resources), nameof (Resources.CdpTopologyTestSuite_Name), EngineOptions = ExecutionContext.SuiteExecutionEngineOptions.Main, ExecutionOptions = ExecutionContext.SuiteExecutionScenarioOptions.OrionTopologyDiagnosticsPage)]
    public class CdpSuite : DiagnosticSuite
    {
        private readonly ISettingsDAL _settingsDal;
        private readonly ITopologyDiagnosticsDal _topologyDiagnosticsDal;
        /// <summary>
        /// Used only to create case classes through the switch builder, so their constructor
        /// dependencies come from the container.
        /// </summary>
        private readonly IServiceProvider _serviceProvider;

        public CdpSuite(ISettingsDAL settingsDal, ITopologyDiagnosticsDal topologyDiagnosticsDal, IServiceProvider serviceProvider)
        {
            _settingsDal = settingsDal ?? throw new ArgumentNullException(nameof(settingsDal));
            _topologyDiagnosticsDal = topologyDiagnosticsDal ?? throw new ArgumentNullException(nameof(topologyDiagnosticsDal));
            _serviceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
        }
        
        [DiagnosticAttribute(typeof (Resources), "TopologyConnectionCheckDuplicatesInNodeCiscoCdpEntries_TestName", Priority = 6)]
        public IDiagnosticResult CheckDuplicatesInNodeCiscoCdpEntriesTable([FromArgs(0)] int sourceNodeId, [FromArgs(1)] int destinationNodeId)
        {
            ValidationHelper.ValidateNodeIds(sourceNodeId, destinationNodeId);

            // Keeps a record only when its address string parses to a non-null address that is
            // neither loopback nor empty; unparseable addresses are dropped rather than failing
            // the check.
            Func<NodesCiscoCdpEntry, bool> filterIpv6 = record =>
            {
                    var ip = IpAddress.TryCreate(record.IpAddress);
                    return ip is not null && !ip.IsLoopback() && !ip.IsEmpty();
            };
            // Row cap read from settings, with 50 passed as the fallback value.
            var defaultRowLimit = _settingsDal.GetCurrentInt("DiagnosticSuite-Topology-Tables Default Rows Limit", 50);

            // Filtering runs before Take, so the cap counts only valid rows; sorting by parsed
            // address descending decides which rows are kept when more than the cap exist.
            var duplicates = _topologyDiagnosticsDal.GetCdpDuplicatesInNodeCiscoCdpEntriesTable(sourceNodeId, destinationNodeId)
                .Where(t => filterIpv6(t)).OrderByDescending(t => IpAddress.TryCreate(t.IpAddress))
                .Take(defaultRowLimit).ToList();
                
            // An empty list here counts as success even if the DAL returned rows that were all
            // loopback, empty or unparseable.
            if (!duplicates.Any())
            {
                return Success(Resources.TopologyConnectionCheckDuplicatesInNodeCiscoCdpEntries_Success_Explanation);
            }

            string explanation = string.Format(Resources.TopologyConnection_RecordsLimit_Message, defaultRowLimit);

            var factory = new ValteMex.Orion.ActiveDiagnostics.Core.Builders.ResponseBuilder();
            factory.AddTable(duplicates, new HtmlTableFormatter<NodesCiscoCdpEntry>(), false);

            // A full page is treated as possibly truncated: with the default 50, exactly 50 rows
            // adds the limit notice and 49 does not.
            if (duplicates.Count == defaultRowLimit)
            {
                factory.AddText(explanation);
            }

            return FailureWithResolution(factory.BuildResult(), Resources.TopologyConnectionCheckDuplicatesInNodeCiscoCdpEntries_Fail_Resolution);
        }
        
        [DiagnosticAttribute(typeof (Resources), "CdpDataCheck_TestName", Priority = 7)]
        public IDiagnosticResult CheckIfDevicesProvideCdpDataForConnection([FromArgs(0)] int sourceNodeId, [FromArgs(1)] int destinationNodeId)
        {
            ValidationHelper.ValidateNodeIds(sourceNodeId, destinationNodeId);

            var results = _topologyDiagnosticsDal.GetCdpTopologyData(sourceNodeId, destinationNodeId).ToList();
        
            // The starting result carries a table of every record; later cases extend this builder
            // instead of replacing it, except the empty case.
            var diagnosticResult = DiagnosticResultBuilder.New()
                .SetExplanation(
                    new ResponseBuilder().AddTable(results,
                        new HtmlTableFormatter<CdpTopologyDataRecord>(), true).BuildResult());

            // The provider must be set here, before any typed Case, because each case class is
            // instantiated as soon as it is registered.
            var switchBuilder = Switch.On(results, diagnosticResult)
                .UseServiceProvider(_serviceProvider);

            // Replaces the whole result, so the records table is dropped; with no rows there is
            // nothing to show anyway.
            switchBuilder.Case(r => !r.Any())
                .Return(DiagnosticResultBuilder.Unknown().SetExplanation(Resources.CdpDataCheck_Unknown))
                .Break();

            switchBuilder.Case<CdpSuccessCase>()
                .Return(context => context.Result.SetStatus(DiagnosticStatus.Success).AppendExplanationLine(Resources.CdpDataCheck_Success))
                .Break();

            // The failure cases below have no Break, so each one that matches runs in turn and
            // adds its own resolution line to the same result.
            switchBuilder.Case<CdpNotAllowedInterfaceTypesCase>()
                .Return(context => context.Result.SetStatus(DiagnosticStatus.Failure).AppendResolutionLine(Resources.CdpDataCheck_NotAllowedInterfaceTypes));

            switchBuilder.Case<CdpSourceInterfaceMissingCase>()
                .Return(context => context.Result.SetStatus(DiagnosticStatus.Failure)
                    .AppendResolutionLine(Resources.CdpDataCheck_SourceInterfaceMissing).SetKnowledgeBaseId("SF9805"));

            switchBuilder.Case<CdpTargetInterfaceMissingCase>()
                .Return(context => context.Result.SetStatus(DiagnosticStatus.Failure)
                    .AppendResolutionLine(Resources.CdpDataCheck_TargetInterfaceMissing).SetKnowledgeBaseId("SF9805"));

            switchBuilder.Case<CdpSourceInterfaceMissingWithTargetInterfaceNotAllowedCase>()
                .Return(context => context.Result.SetStatus(DiagnosticStatus.Failure)
                    .AppendResolutionLine(Resources.CdpDataCheck_SourceInterfaceMissingWithTargetInterfaceNotAllowed));

            switchBuilder.Case<CdpTargetInterfaceMissingWithSourceInterfaceNotAllowedCase>()
                .Return(context => context.Result.SetStatus(DiagnosticStatus.Failure)
                    .AppendResolutionLine(Resources.CdpDataCheck_TargetInterfaceMissingWithSourceInterfaceNotAllowed));
            
            // Context predicate with no action: it reads the status left by the failure cases and
            // stops the switch, so a failure is never turned into a warning by the cases that
            // follow.
            switchBuilder.Case(context => context.Result.Build().CurrentStatus == DiagnosticStatus.Failure).Break();

            // Warning cases are reached only when no earlier case broke; the first one that
            // matches ends the switch.
            switchBuilder.Case<CdpTargetNodeNotFoundCase>()
                .Return(context => context.Result.SetStatus(DiagnosticStatus.Warning)
                    .AppendResolutionLine(Resources.CdpDataCheck_TargetNodeNotFound))
                .Break();

            switchBuilder.Case<CdpNoDataForTargetInterfaceCase>()
                .Return(context => context.Result.SetStatus(DiagnosticStatus.Warning)
                    .AppendResolutionLine(Resources.CdpDataCheck_NoDataForTargetInterface))
                .Break();

            // Runs last wherever it is declared, only when nothing above broke, and sets a generic
            // warning.
            switchBuilder.Default()
                .Return(context => context.Result.SetStatus(DiagnosticStatus.Warning).AppendResolutionLine(Resources.CdpDataCheck_Default));

            return switchBuilder.GetResult().Build();
        }
    }
}
