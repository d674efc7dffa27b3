/*
 * Filters diagnostic suite nodes against an execution context (scenario, engine, database, EOC
 * mode) and returns new suite nodes that hold only the relevant child nodes. Each suite is first
 * checked through the DiagnosticSuiteAttribute on its suite object. Only if it passes are its
 * children checked through the DiagnosticAttribute on each node's method. A child with no scenario
 * options falls back to the suite's options. Surviving children are wrapped in a fresh
 * DiagnosticSuiteNode whose status is computed from them, and suites left empty are dropped.
 * Fresh-install and upgrade results are then sorted by worst severity and display name.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ValteMex.Orion.ActiveDiagnostics.Common;
using DiagnosticSuiteAttribute = ValteMex.Orion.ActiveDiagnostics.Common.DiagnosticSuiteAttribute;
using ExecutionContext = ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Logging;

namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    /// <summary>
    /// Selects appropriate diagnostic nodes.
    /// </summary>
    public class DiagnosticSelector
    {
        /// <summary>
        /// One static log shared by instance and static members; it only records debug and trace
        /// output of the selection decisions.
        /// </summary>
        private static readonly Log _log = new Log();

        /// <summary>
        /// Filters list of diagnostic nodes and returns new list.
        /// </summary>
        /// <param name="sourceNodes">List to filter.</param>
        public IList<IDiagnosticSuiteNode> FilterDiagnosticNodes(IList<IDiagnosticSuiteNode> sourceNodes)
        {
            // Checked here so a null list throws before a default context is built.
            if (sourceNodes == null)
                throw new ArgumentNullException("sourceNodes");

            // Use the default context to filter nodes.
            return FilterDiagnosticNodes(sourceNodes, new ExecutionContextFactory().GetDefaultContext());
        }

        /// <summary>
        /// Filters list of diagnostic nodes and returns new list.
        /// </summary>
        /// <param name="context">Custom execution context.</param>
        /// <param name="sourceNodes">List to filter.</param>
        public IList<IDiagnosticSuiteNode> FilterDiagnosticNodes(IList<IDiagnosticSuiteNode> sourceNodes, ISuiteExecutionContext context)
        {
            if (sourceNodes == null)
                throw new ArgumentNullException("sourceNodes");
            if (context == null)
                throw new ArgumentNullException("context");

            // Results go into a new list of new suite nodes; this method does not modify the
            // source list.
            var filterednodes = new List<IDiagnosticSuiteNode>();

            _log.DebugFormat("Scenario: {0}", context.Scenario);

            // Surviving suites keep their input order; only OrderNodes may reorder them
            // afterwards.
            foreach (var sourceNode in sourceNodes)
            {
                _log.DebugFormat("Module: {0}, Suite: {1}",
                                 sourceNode.RelatedModuleName,
                                 sourceNode.DisplayNameInDefaultLocale);

                // check the limitations of the suite
                if (!IsRelevantSuite(sourceNode, context))
                {
                    // skip all the cheks; the suite is irelevant, so don't display it
                    _log.DebugFormat("Suite {0} skipped.", sourceNode.DisplayNameInDefaultLocale);
                    continue;
                }

                // ToArray runs the predicate, and its logging, once per child and keeps the
                // children in source order; the array serves as the IList the new suite node
                // needs.
                var nodes = sourceNode.DiagnosticNodes.Where(sn => NodeIsRelevant(sn, sourceNode, context)).ToArray();

                // A suite that passes its own check but has no relevant child is dropped, so every
                // returned suite has at least one node.
                if (nodes.Any())
                {
                    // only create a new suite node and add it if it contains any nodes
                    filterednodes.Add(CreateDiagnosticSuiteNode(sourceNode, nodes));
                }
                else
                {
                    _log.DebugFormat("Suite {0} - no nodes selected.", sourceNode.DisplayNameInDefaultLocale);
                }
            }

            return OrderNodes(filterednodes, context);
        }

        /// <summary>
        /// Orders nodes by severity and alphabetically (currently for upgrade and fresh install only)
        /// </summary>
        /// <param name="filterednodes">List of filtered diagnostic suite nodes</param>
        /// <param name="context">Scenario context</param>
        /// <returns>Ordered list of diagnostic nodes</returns>
        internal IList<IDiagnosticSuiteNode> OrderNodes(IList<IDiagnosticSuiteNode> filterednodes, ISuiteExecutionContext context)
        {
            // Only upgrade and fresh-install runs are reordered; every other scenario keeps
            // the input order of the suites that survived filtering.
            if (context.Scenario == SuiteExecutionScenario.Fresh || context.Scenario == SuiteExecutionScenario.Upgrade)	
            {
                // Each suite ranks by the highest PreflightSuiteRole value among its nodes,
                // comparing underlying enum values, highest first; ties sort by the localized
                // DisplayName. Example: a suite whose worst node parses to value 2 comes before
                // one whose worst is 1. Max throws on a suite with no nodes; lists from
                // FilterDiagnosticNodes never contain one.
                filterednodes = filterednodes.OrderByDescending(suite => suite.DiagnosticNodes.Select(n => GetSeverityValue(n.Severity)).Max())
                    .ThenBy(s => s.DisplayName).ToList();
            }
            // Returns a new list when sorted, otherwise the same list instance that was passed in.
            return filterednodes;
        }

        /// <summary>
        /// Maps a severity string to a PreflightSuiteRole by name or numeric text without ignoring
        /// case; null or unmatched text ranks as the enum's default value.
        /// </summary>
        private PreflightSuiteRole GetSeverityValue(string text)
        {
            PreflightSuiteRole pPreflightWarning;
            if (!Enum.TryParse(text, out pPreflightWarning))
            {
                pPreflightWarning = default(PreflightSuiteRole);
            }

            return pPreflightWarning;
        }

        /// <summary>
        /// A node whose method has no DiagnosticAttribute, including an inherited one, is never
        /// selected; the first attribute found is used.
        /// </summary>
        private bool NodeIsRelevant(IDiagnosticNode sourceNode, IDiagnosticSuiteNode parentNode, ISuiteExecutionContext context)
        {
            bool isRelevant = false;
            var attribute = (DiagnosticAttribute)sourceNode.DiagnosticMethod.GetCustomAttributes(typeof(DiagnosticAttribute), true).FirstOrDefault();

            if (attribute != null)
            {
                _log.DebugFormat("Module: {0}, Suite: {1}, Node: {2}",
                                 parentNode.RelatedModuleName,
                                 parentNode.DisplayNameInDefaultLocale,
                                 sourceNode.DisplayNameInDefaultLocale);

                var executionOptions = attribute.ExecutionOptions;
                // The suite's options replace the node's only when the node has none. Unlike
                // IsRelevantSuite, a suite value of None is not widened to All. If both are None,
                // the node passes only in the Common scenario.
                if (executionOptions == SuiteExecutionScenarioOptions.None) // Missing execution options in attribure -> try suite options
                {
                    var suiteAttribute = GetSuiteAttribute(parentNode);
                    if (suiteAttribute != null)
                    {
                        executionOptions = suiteAttribute.ExecutionOptions;
                    }
                }

                // Engine, database and EOC settings come from the node's own attribute only; the
                // suite's values for these are not inherited.
                isRelevant = IsRelevantOption(executionOptions, attribute.EngineOptions, attribute.DatabaseOptions, attribute.IsEocModeApplicable, context);
                _log.DebugFormat("Node selected: {0}", isRelevant);
            }

            return isRelevant;
        }

        private static DiagnosticSuiteAttribute GetSuiteAttribute(IDiagnosticSuiteNode sourceNode)
        {
            // Reads the attribute from the runtime type of the suite object, inherited ones
            // included; a null node yields null.
            return sourceNode == null ? null : (DiagnosticSuiteAttribute)sourceNode.DiagnosticSuite.GetType().
            GetCustomAttributes(typeof(DiagnosticSuiteAttribute), true).FirstOrDefault();
        }

        private static bool IsRelevantSuite(IDiagnosticSuiteNode sourceNode, ISuiteExecutionContext context)
        {
            bool isRelevant = false;
            // A suite whose type has no DiagnosticSuiteAttribute stays irrelevant and is skipped
            // with all its nodes.
            var attribute = GetSuiteAttribute(sourceNode);

            if (attribute != null)
            {
                // A suite without scenario options is treated as valid for every scenario except
                // the topology page, so topology page runs need an explicit flag.
                var executionOptions = attribute.ExecutionOptions == SuiteExecutionScenarioOptions.None
                                           ? SuiteExecutionScenarioOptions.All
                                           : attribute.ExecutionOptions;

                isRelevant = IsRelevantOption(executionOptions, attribute.EngineOptions, attribute.DatabaseOptions, attribute.IsEocModeApplicable, context);
                _log.DebugFormat("IsRelevant: {0}, SuiteExecOptions: {1}, attribute.EngineOptions: {2}, attribute.DatabaseOptions: {3}", isRelevant, executionOptions, attribute.EngineOptions, attribute.DatabaseOptions);
            }

            return isRelevant;
        }

        private static bool IsRelevantOption(SuiteExecutionScenarioOptions executionOption, SuiteExecutionEngineOptions engineOption, SuiteExecutionDatabaseOptions databaseOptions,
            bool isEocModeApplicableOption, ISuiteExecutionContext context)
        {
            // All four checks must pass; && stops at the first failure, so a later check, such as
            // the database one that can throw, is not evaluated.
            return IsRelevantExecutionOption(executionOption, context) && IsRelevantEngineOption(engineOption, context) && IsRelevantDatabaseOption(databaseOptions, context) &&
                IsRelevantEocModeOption(isEocModeApplicableOption, context);
        }

        /// <summary>
        /// The context holds one scenario, so at most one clause can apply. An option value of None
        /// is accepted explicitly only for Common. Scenario values not listed here give false.
        /// </summary>
        internal static bool IsRelevantExecutionOption(SuiteExecutionScenarioOptions executionOption, ISuiteExecutionContext context)
        {
            // use flag for a common run (the standalone tool); no option specified -> relevant for a common run
            var result = (context.Scenario == SuiteExecutionScenario.Common && (executionOption == SuiteExecutionScenarioOptions.None || executionOption.HasFlag(SuiteExecutionScenarioOptions.Common)))
                // use flag for upgrade
                || (context.Scenario == SuiteExecutionScenario.Upgrade && executionOption.HasFlag(SuiteExecutionScenarioOptions.Upgrade))
                // use flag for fresh install
                || (context.Scenario == SuiteExecutionScenario.Fresh && executionOption.HasFlag(SuiteExecutionScenarioOptions.Fresh))
                // use flag for maintenance
                || (context.Scenario == SuiteExecutionScenario.Maintenance && executionOption.HasFlag(SuiteExecutionScenarioOptions.Maintenance))
                // use flag for health page
                || (context.Scenario == SuiteExecutionScenario.OrionHealthPage && executionOption.HasFlag(SuiteExecutionScenarioOptions.OrionHealthPage))
                // use flag for topology page
                || (context.Scenario == SuiteExecutionScenario.OrionTopologyDiagnosticsPage && executionOption.HasFlag(SuiteExecutionScenarioOptions.OrionTopologyDiagnosticsPage));

            _log.TraceFormat("IsRelevantExecutionOption: {0}", result);
            return result;
        }

        /// <summary>
        /// Note the mapping: a Fresh engine is matched by the NonOrion flag, not a flag named
        /// Fresh. Engine values not listed give false unless the option is None.
        /// </summary>
        internal static bool IsRelevantEngineOption(SuiteExecutionEngineOptions engineOption, ISuiteExecutionContext context)
        {
            // Engine option not specified -> relevant for any engine
            var result = engineOption == SuiteExecutionEngineOptions.None ||
                         (context.Engine == SuiteExecutionEngine.Fresh && engineOption.HasFlag(SuiteExecutionEngineOptions.NonOrion)) ||
                         (context.Engine == SuiteExecutionEngine.Main && engineOption.HasFlag(SuiteExecutionEngineOptions.Main)) ||
                         (context.Engine == SuiteExecutionEngine.AdditionalPoller && engineOption.HasFlag(SuiteExecutionEngineOptions.AdditionalPoller)) ||
                         (context.Engine == SuiteExecutionEngine.AdditionalWebsite && engineOption.HasFlag(SuiteExecutionEngineOptions.AdditionalWebsite)) ||
                         (context.Engine == SuiteExecutionEngine.HotStandby && engineOption.HasFlag(SuiteExecutionEngineOptions.HotStandby)) ||
                         (context.Engine == SuiteExecutionEngine.FreePoller && engineOption.HasFlag(SuiteExecutionEngineOptions.FreePoller)) ||
                         (context.Engine == SuiteExecutionEngine.Basic && engineOption.HasFlag(SuiteExecutionEngineOptions.Basic));

            _log.TraceFormat("IsRelevantEngineOption: {0}", result);
            return result;
        }

        internal static bool IsRelevantDatabaseOption(SuiteExecutionDatabaseOptions databaseOptions, ISuiteExecutionContext context)
        {
            // Unspecified matches every database, including a context without one.
            if (databaseOptions == SuiteExecutionDatabaseOptions.Unspecified) return true;

            switch (context.Database)
            {
                case SuiteExecutionDatabase.None:
                    // A context without a database rejects any node or suite that names specific
                    // databases.
                    return false;
                case SuiteExecutionDatabase.SqlServer:
                    return databaseOptions.HasFlag(SuiteExecutionDatabaseOptions.SqlServer);
                case SuiteExecutionDatabase.AzureSql:
                    return databaseOptions.HasFlag(SuiteExecutionDatabaseOptions.AzureSql);
                case SuiteExecutionDatabase.AzureSqlMi:
                    return databaseOptions.HasFlag(SuiteExecutionDatabaseOptions.AzureSqlMi);
                //Default value should not exist, but was added to produce warning if this suite execution database wasn't implemented.
                default:
                    // Database values not handled above throw instead of quietly returning false.
                    throw new ArgumentOutOfRangeException("Database");
            }
        }

        internal static bool IsRelevantEocModeOption(bool isEocModeApplicableOption, ISuiteExecutionContext context)
        {
            // Outside EOC mode every node passes; in EOC mode only nodes marked as applicable
            // pass.
            return !context.IsEocMode || isEocModeApplicableOption;
        }

        private static bool NodeHasRelevantVersion(DiagnosticAttribute attribute, ModuleInfo relatedModuleInfo)
        {
            // The version range is inclusive at both ends, so a module version equal to MaxVersion
            // passes; a null attribute gives false.
            return attribute != null
                   && relatedModuleInfo.Version >= attribute.MinVersion
                   && relatedModuleInfo.Version <= attribute.MaxVersion;
        }

        private static bool SuiteHasRelevantVersion(DiagnosticSuiteAttribute attribute, ModuleInfo relatedModuleInfo)
        {
            // Same inclusive range rule as NodeHasRelevantVersion, applied to the suite attribute.
            return attribute != null
                   && relatedModuleInfo.Version >= attribute.MinVersion
                   && relatedModuleInfo.Version <= attribute.MaxVersion;
        }

        /// <summary>
        /// Copies the source suite object, names and module name, but uses the filtered subnodes in
        /// place of the original children.
        /// </summary>
        private static DiagnosticSuiteNode CreateDiagnosticSuiteNode(IDiagnosticSuiteNode sourceNode, IList<IDiagnosticNode> subnodes)
        {
            var node = new DiagnosticSuiteNode(sourceNode.DiagnosticSuite,
                                               sourceNode.DisplayName,
                                               sourceNode.DisplayNameInDefaultLocale,
                                               sourceNode.RelatedModuleName,
                                               subnodes);

            // Assigned because CurrentStatus otherwise keeps its default; with at least one
            // subnode, the computed status is the worst status among them.
            node.CurrentStatus = node.GetComputedStatus();

            return node;
        }
    }
}
