using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.Models.Interfaces;
using ValteMex.Orion.Discovery.Contract;
using ValteMex.Orion.Discovery.Contract.DiscoveryPlugin;
using ValteMex.Orion.Discovery.Contract.Enums;
using ValteMex.Orion.Discovery.Contract.Features;
using ValteMex.Orion.Discovery.Contract.Inventory;
using ValteMex.VIM.Common;
using ValteMex.VIM.Common.Discovery;
using ValteMex.VIM.Data;
using ValteMex.VIM.DiscoveryPlugin.Model;
using ValteMex.VIM.Contract.Model;

namespace ValteMex.VIM.Common.Configuration
{
    /// <summary>
    /// Whether a job looks for VMware hosts, and with which stored credentials.
    /// </summary>
    public class VimDiscoveryPluginConfiguration : DiscoveryPluginConfigurationBase
    {
        public VimDiscoveryPluginConfiguration()
        {
            SelectedVmWareCredentials = new List<long>();
        }

        public bool IsDiscoveryForVimEnabled { get; set; }
        public List<long> SelectedVmWareCredentials { get; set; }
    }
}

namespace ValteMex.VIM.Common.Discovery
{
    /// <summary>
    /// The virtualization hosts found in a scan.
    /// </summary>
    public class VimDiscoveryPluginResult : DiscoveryPluginResultBase
    {
        public VimDiscoveryPluginResult()
        {
            Nodes = new List<VimDiscoveryPluginNode>();
        }

        public int? ProfileId { get; set; }
        public List<VimDiscoveryPluginNode> Nodes { get; set; }

        public override string PluginShortName
        {
            get { return "VIM"; }
        }

        public override IEnumerable<IDiscoveredObject> GetDiscoveredObjects()
        {
            return Enumerable.Empty<IDiscoveredObject>();
        }
    }

    public class HyperVDiscoveryPluginResult : VimDiscoveryPluginResult
    {
    }

    /// <summary>
    /// What an ESX host is not polled for: its node-level CPU and memory pollers, which the
    /// hypervisor's agent does not answer as a plain host does.
    /// </summary>
    public static class OrionNodeHelper
    {
        public static bool IsInvalidPollerTypeForEsx(string pollerType)
        {
            return pollerType != null &&
                   (pollerType.StartsWith("N.Cpu.", StringComparison.OrdinalIgnoreCase) ||
                    pollerType.StartsWith("N.Memory.", StringComparison.OrdinalIgnoreCase));
        }
    }
}

namespace ValteMex.VIM.Common
{
    public static class VimPlatform
    {
        public const int VMware = (int)VirtualizationPlatform.VMWare;
        public const int HyperV = (int)VirtualizationPlatform.HyperV;
    }
}

namespace ValteMex.VIM.Contract.Model
{
    /// <summary>
    /// The vSphere web service that answered on an endpoint, with the account it answered to.
    /// </summary>
    public class VMwareVSphereServiceModel
    {
        public bool SuccessfullyConnected { get; set; }
        public int UriId { get; set; }
        public long? CredentialId { get; set; }
        public string Uri { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }

    /// <summary>
    /// What a vSphere host says about itself.
    /// </summary>
    public class VMwareVSphereDeviceModel : DiscoveredFeatureBase
    {
        public override string ElementName => "VIM.VSphereDevice";

        public bool? IsESX { get; set; }
        public string ParentVcenterIP { get; set; }
        public string ProductName { get; set; }
        public string ProductVersion { get; set; }
        public List<string> IpAddresses { get; set; } = new List<string>();
        public List<System.Net.IPAddress> IpAddressesValid { get; set; } = new List<System.Net.IPAddress>();
        public List<System.Net.IPAddress> IpAddressesForConsole { get; set; } = new List<System.Net.IPAddress>();
        public bool SubItemsAlreadyGenerated { get; set; }
    }

}

namespace ValteMex.VIM.DiscoveryPlugin.Model
{
    /// <summary>
    /// Marks a Windows host that runs Hyper-V.
    /// </summary>
    public class DiscoveredHyperVFeature : DiscoveredFeatureBase
    {
        public override string ElementName => "VIM.HyperV";
    }
}

namespace ValteMex.VIM.DiscoveryPlugin.Activities
{
    /// <summary>
    /// Base of the VMware inventory steps: they run where a vSphere service answered.
    /// </summary>
    public abstract class VimInventory : InventoryStep
    {
        protected override DiscoveredElement GetTargetElement(DiscoveredEndpoint endpoint)
        {
            return endpoint;
        }

        public override bool ShouldExecute(DiscoveredEndpoint endpoint)
        {
            var service = endpoint.GetFirstProtocolOfType<VMwareVSphereServiceModel>();
            return service != null && service.SuccessfullyConnected && endpoint.GetFirstFeatureOfType<VMwareVSphereDeviceModel>() != null;
        }
    }

    /// <summary>
    /// Base of the Hyper-V inventory steps: they run on hosts that the detection marked as Hyper-V.
    /// </summary>
    public abstract class HyperVInventory : InventoryStep
    {
        protected override DiscoveredElement GetTargetElement(DiscoveredEndpoint endpoint)
        {
            return endpoint;
        }

        public override bool ShouldExecute(DiscoveredEndpoint endpoint)
        {
            return endpoint.GetFirstFeatureOfType<DiscoveredHyperVFeature>() != null &&
                   endpoint.GetFirstProtocolOfType<Orion.Discovery.Contract.Protocols.DiscoveredWmiContext>() != null;
        }
    }
}

namespace ValteMex.VIM.DiscoveryPlugin
{
    public class VimCredentials
    {
        public long Id { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
    }

    public class VimServiceUri
    {
        public long Id { get; set; }
        public string Uri { get; set; }
    }

    /// <summary>
    /// The VMware part of a job: the vSphere URIs and accounts to try, and how long one probe may take.
    /// </summary>
    public class VimDiscoveryPluginJobDescription : DiscoveryPluginJobDescriptionBase
    {
        public VimDiscoveryPluginJobDescription()
        {
            SelectedVmWareCredentials = new List<VimCredentials>();
            WebServiceURIs = new List<VimServiceUri>();
        }

        public bool IsDiscoveryForVimEnabled { get; set; }
        public int ProbeTimeout { get; set; }
        public List<VimCredentials> SelectedVmWareCredentials { get; set; }
        public List<VimServiceUri> WebServiceURIs { get; set; }
    }

    public class HyperVDiscoveryPluginConfiguration : DiscoveryPluginConfigurationBase
    {
    }

    public class HyperVDiscoveryPluginJobDescription : DiscoveryPluginJobDescriptionBase
    {
    }

    /// <summary>
    /// The VMware plug-in: its detection tries the job's vSphere URIs and accounts on each endpoint;
    /// its result is stored through the VIM discovery DAL that the host registers.
    /// </summary>
    public class VimDiscoveryPlugin
    {
        public IList<Activity> GetDetectionDefinitions()
        {
            return new List<Activity> { new Activities.VSphereDetection() };
        }

        public void StoreDiscoveryResult(DiscoveryResultBase result)
        {
            var vimResult = result?.GetPluginResultOfType<VimDiscoveryPluginResult>();
            if (vimResult == null || vimResult is HyperVDiscoveryPluginResult)
                return;
            VimDiscoveryStore.Store(vimResult);
        }
    }

    /// <summary>
    /// The Hyper-V plug-in; its result is stored through the VIM discovery DAL like VMware's.
    /// </summary>
    public class HyperVDiscoveryPlugin
    {
        public void StoreDiscoveryResult(DiscoveryResultBase result)
        {
            var hyperVResult = result?.GetPluginResultOfType<HyperVDiscoveryPluginResult>();
            if (hyperVResult == null)
                return;
            VimDiscoveryStore.Store(hyperVResult);
        }
    }

    internal static class VimDiscoveryStore
    {
        internal static void Store(VimDiscoveryPluginResult result)
        {
            var dal = ServiceLocator.GetService<IVimDiscoveryDAL>();
            if (dal == null || result.Nodes.Count == 0)
                return;
            dal.SaveVimDiscoveryPluginNodes(result.Nodes);
        }
    }
}
