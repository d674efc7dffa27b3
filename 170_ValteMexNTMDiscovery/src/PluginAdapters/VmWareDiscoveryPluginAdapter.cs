/*
 * Adapts the VIM discovery plugin for this discovery. It supplies VmWareInventoryStep as its only
 * inventory step. After a run, it turns each discovered endpoint whose vSphere protocol connected
 * successfully into an NtmVimDiscoveryPluginNode inside a VimDiscoveryPluginResult for the job's
 * profile. Device details are read from the endpoint's VMwareVSphereDeviceModel feature. Guest
 * addresses come from its VirtualizationGuests feature, which the inventory step attaches to ESX
 * and vCenter endpoints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.Logging;
using ValteMex.NPM.Common;
using ValteMex.Orion.Discovery.Contract;
using ValteMex.Orion.Discovery.Contract.DiscoveryPlugin;
using ValteMex.Orion.Discovery.Contract.Inventory;
using ValteMex.VIM.Common;
using ValteMex.VIM.Common.Discovery;
using ValteMex.VIM.Contract;
using ValteMex.VIM.Contract.Model;
using ValteMex.VIM.DiscoveryPlugin;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.VIM.VMware.Util.VMwareEntities;
using ValteMex.Orion.Discovery.Contract.Features;
using ValteMex.NTM.Discovery.InventorySteps;

namespace ValteMex.NTM.Discovery.PluginAdapters
{
    class VmWareDiscoveryPluginAdapter : VimDiscoveryPlugin, IDiscoveryPlugin
    {
        private readonly Log _log = new Log();

        public IList<InventoryStep> GetInventoryDefinitions()
        {
            return new List<InventoryStep> { new VmWareInventoryStep() };
        }

        public DiscoveryPluginResultBase GetProfileResultFromDiscoveryRun(DiscoveryRun discoveryRun, DiscoveryJobContext jobContext)
        {
            _log.Debug("Loading result from discovery run");

            // Without both a run and a job context there is nothing to build, and the caller
            // receives null instead of an empty result.
            if (discoveryRun == null || jobContext == null)
                return null;

            // Each endpoint is paired with its vSphere protocol, device feature and guest feature;
            // endpoints with no guest feature get an empty address list. The Where clause then
            // drops endpoints lacking the protocol or whose connection did not succeed.
            var endpoints = discoveryRun.Endpoints.Select((DiscoveredEndpoint endpoint) =>
                              {
                                  var vsphere = endpoint.GetFirstProtocolOfType<VMwareVSphereServiceModel>();
                                  var featureInfo = endpoint.GetFirstFeatureOfType<VMwareVSphereDeviceModel>();

                                  var guestInfo = endpoint.GetFirstFeatureOfType<VirtualizationGuests>();
                                  if (guestInfo == null)
                                  {
                                      guestInfo = new VirtualizationGuests();
                                      guestInfo.Addresses = new List<string>();
                                  }

                                  return new {ProtocolInfo = vsphere, FeatureInfo = featureInfo, EndPoint = endpoint, GuestInfo = guestInfo};
                              }).Where((item) => item.ProtocolInfo != null && item.ProtocolInfo.SuccessfullyConnected);

			// The query is deferred: Count() runs the projection and filter once for logging, and
			// the node mapping below enumerates it again.
			_log.DebugFormat("Number of valid devices: {0}", endpoints.Count());

            // A missing device feature is replaced by one default-constructed model, so ESX flag,
            // parent vCenter IP, product data and addresses take that model's default values
            // instead of throwing.
            var dummyDevice = new VMwareVSphereDeviceModel();
			Func<VMwareVSphereDeviceModel, VMwareVSphereDeviceModel> valid = orig => orig ?? dummyDevice;

			var result = new VimDiscoveryPluginResult {ProfileId = jobContext.ProfileId, Nodes = new List<VimDiscoveryPluginNode>()};
			// Unknown values get sentinels: NodeId becomes -1 when the endpoint has no node ID and
			// ProfileId -1 when the job context has none, while Id is left null.
			var pluginNodes = endpoints.Select(input =>
			                                   new NtmVimDiscoveryPluginNode
			                                   {
			                                       Id = null,
			                                       ServiceUriId = input.ProtocolInfo.UriId,
			                                       CredentialId = input.ProtocolInfo.CredentialId,
			                                       IsVMWareEsx = valid(input.FeatureInfo).IsESX,
			                                       ParentVCenterIp = valid(input.FeatureInfo).ParentVcenterIP,
			                                       ProductName = valid(input.FeatureInfo).ProductName,
			                                       ProductVersion = valid(input.FeatureInfo).ProductVersion,
			                                       IpAddresses = valid(input.FeatureInfo).IpAddresses,
			                                       NodeId = input.EndPoint.GetNodeID() ?? -1,
			                                       ProfileId = jobContext.ProfileId ?? -1,
			                                       Platform = 1,
												   GuestAddresses = input.GuestInfo.Addresses
			                                   });

            // AddRange enumerates the deferred node query here, which is when the node objects are
            // actually created.
            result.Nodes.AddRange(pluginNodes);

            return result;
        }
    }
}
