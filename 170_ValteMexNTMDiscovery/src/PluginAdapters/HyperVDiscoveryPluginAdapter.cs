/*
 * Adapts the Hyper-V discovery plugin to the IDiscoveryPlugin contract. It supplies one detection
 * activity and one inventory step, then turns a finished discovery run into a profile result.
 * NtmHyperVDetection marks Hyper-V hosts with a DiscoveredHyperVFeature. HyperVInventoryStep may
 * attach a VirtualizationGuests feature with guest addresses. GetProfileResultFromDiscoveryRun
 * reads both features back to build one node per marked endpoint.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Discovery.Contract;
using ValteMex.Orion.Discovery.Contract.DiscoveryPlugin;
using ValteMex.Orion.Discovery.Contract.Inventory;
using ValteMex.VIM.Common;
using ValteMex.VIM.Common.Discovery;
using ValteMex.VIM.DiscoveryPlugin;
using ValteMex.VIM.DiscoveryPlugin.Model;

namespace ValteMex.NTM.Discovery.PluginAdapters
{
	// ReSharper disable once InconsistentNaming
    internal class HyperVDiscoveryPluginAdapter : HyperVDiscoveryPlugin, IDiscoveryPlugin
    {
        private readonly Log _log = new Log();

        /// <summary>
        /// Returns a new list with a new step on every call, so callers never share instances.
        /// </summary>
        public IList<InventoryStep> GetInventoryDefinitions()
        {
            return new List<InventoryStep> { new HyperVInventoryStep() };
        }

        public IList<Activity> GetDetectionDefinitions()
        {
            return new List<Activity> { new NtmHyperVDetection() };
        }

        /// <summary>
        /// Returns null rather than throwing when either argument is null. Otherwise the result
        /// keeps the job's nullable ProfileId, while each node gets -1 in its place.
        /// </summary>
        public DiscoveryPluginResultBase GetProfileResultFromDiscoveryRun(DiscoveryRun discoveryRun, DiscoveryJobContext jobContext)
        {
            if (discoveryRun == null || jobContext == null)
            {
                return null;
            }

            var result = new HyperVDiscoveryPluginResult
            {
                ProfileId = jobContext.ProfileId,
                Nodes = new List<VimDiscoveryPluginNode>()
            };

            // Only endpoints carrying DiscoveredHyperVFeature become nodes. A missing node ID or
            // profile ID becomes -1, and Id is left null. A host with no VirtualizationGuests
            // feature gets an empty address list. For example, a one-shot run records no guests,
            // so its host gets an empty list.
            result.Nodes.AddRange(discoveryRun.Endpoints
                .Where(endpoint => endpoint.GetFirstFeatureOfType<DiscoveredHyperVFeature>() != null)
                .Select(input => new NtmVimDiscoveryPluginNode
                {
                    Id = null,
                    NodeId = input.GetNodeID() ?? -1,
                    ProfileId = jobContext.ProfileId ?? -1,
                    Platform = VimPlatform.HyperV,
                    GuestAddresses = input.GetFirstFeatureOfType<VirtualizationGuests>() == null 
						? new List<string>() 
						: input.GetFirstFeatureOfType<VirtualizationGuests>().Addresses
				}));

            _log.DebugFormat("Number of Hyper-V nodes: {0}", result.Nodes.Count());
            return result;
        }
    }
}
