/*
 * Decides whether a node is monitored for a given log source type by delegating to evaluators
 * keyed by source type. When no evaluator matches, it falls back to the one registered under the
 * default key. It also asks the information service for the ids of nodes whose OLM.MonitorNode
 * setting is "1".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ValteMex.InformationService.Linq;
using ValteMex.Logging;
using ValteMex.Orion.LogMgmt.Common.Models;
using ValteMex.Orion.LogMgmt.Common.Swis;
using ValteMex.Orion.LogMgmt.Contract.Licensing;

namespace ValteMex.Orion.LogMgmt.Common.Licensing
{
    public class NodeMonitoringEvaluator : INodeMonitoringEvaluator
    {
        private readonly ILogSourceMonitoringEvaluator defaultEvaluator;
        private readonly Dictionary<string, ILogSourceMonitoringEvaluator> logSourceLicenseEvaluators;
        private readonly ILogSwisConnectionFactory swisConnectionProxyFactory;
        private static readonly Log Log = new Log();

        /// <summary>
        /// Evaluator keys must be unique, because ToDictionary throws on duplicates. One evaluator
        /// must use the default key, otherwise construction fails with InvalidOperationException.
        /// </summary>
        public NodeMonitoringEvaluator(IEnumerable<ILogSourceMonitoringEvaluator> logSourceLicenseEvaluators, ILogSwisConnectionFactory swisConnectionProxyFactory)
        {
            if (logSourceLicenseEvaluators == null)
                throw new ArgumentNullException("logSourceLicenseEvaluators");
            this.swisConnectionProxyFactory = swisConnectionProxyFactory ?? throw new ArgumentNullException(nameof(swisConnectionProxyFactory));
            this.logSourceLicenseEvaluators = logSourceLicenseEvaluators.ToDictionary(evaluator => evaluator.Key, evaluator => evaluator);
            ILogSourceMonitoringEvaluator monitoringEvaluator;
            if (!this.logSourceLicenseEvaluators.TryGetValue(WellKnownLogSourceTypes.Default, out monitoringEvaluator))
                throw new InvalidOperationException("Missing default evaluator");
            this.defaultEvaluator = monitoringEvaluator;
        }

        /// <summary>
        /// Node id 0 always yields false without consulting any evaluator. A source type without an
        /// evaluator uses the default one outside the try block, so that evaluator's exceptions
        /// reach the caller. A matched evaluator's failures are logged and count as not monitored.
        /// Lookup is case-sensitive, and a null source type makes the dictionary throw
        /// ArgumentNullException.
        /// </summary>
        public bool IsNodeMonitored(int nodeId, string sourceType)
        {
            if (nodeId == 0)
                return false;
            ILogSourceMonitoringEvaluator monitoringEvaluator;
            if (!logSourceLicenseEvaluators.TryGetValue(sourceType, out monitoringEvaluator))
            {
                Log.Debug((object)("Missing evaluator for log source type '" + sourceType + "'. Using default one instead."));
                return defaultEvaluator.IsNodeMonitored(nodeId);
            }
            try
            {
                return monitoringEvaluator.IsNodeMonitored(nodeId);
            }
            catch (Exception ex)
            {
                Log.Error((object)string.Format("Monitoring evaluator for log source {0} failed to evaluate whether is nodeId='{1}' monitored", (object)sourceType, (object)nodeId), ex);
                return false;
            }
        }

        /// <summary>
        /// Left-joins nodes to their OLM.MonitorNode settings and keeps rows whose value is exactly
        /// "1"; nodes without the setting drop out because their value is null. Distinct node ids
        /// are returned. ToArray runs the deferred query while the context is still open.
        /// </summary>
        public IReadOnlyCollection<int> GetNodeIdsWithMonitoredFlag()
        {
            using (LogSwisLinqContext linqContext = this.swisConnectionProxyFactory.CreateContext())
            {
                var orionNodesPart = (from node in (IQueryable<InformationService.Linq.Plugins.OLM.Orion.Nodes>) linqContext.Entity<InformationService.Linq.Plugins.OLM.Orion.Nodes>()
                                      join setting in linqContext.Orion_NodeSettings.Where<InformationService.Linq.Plugins.OLM.Orion.NodeSettings>(w => w.SettingName == "OLM.MonitorNode").AsLeftJoin<InformationService.Linq.Plugins.OLM.Orion.NodeSettings>() on (int?) node.NodeID equals (int?) setting.NodeID
                                      select new
                                      {
                                          NodeID = (int?) node.NodeID,
                                          SettingValue = (string) setting.SettingValue
                                      }).Where(ns => ns.SettingValue == "1").Select(n => (int) n.NodeID.Value).Distinct();
                return Enumerable.ToArray<int>((IEnumerable<int>) orionNodesPart);
            }
        }
    }
}
