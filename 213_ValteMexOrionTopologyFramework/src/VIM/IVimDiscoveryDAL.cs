using System.Collections.Generic;
using ValteMex.VIM.Common;
using ValteMex.VIM.Common.Models;

namespace ValteMex.VIM.Data
{
    /// <summary>
    /// Store of the nodes found by VIM discovery.
    /// </summary>
    public interface IVimDiscoveryDAL
    {
        void SaveVimDiscoveryPluginNode(VimDiscoveryPluginNode node);

        void SaveVimDiscoveryPluginNodes(IEnumerable<VimDiscoveryPluginNode> vimDiscoveryPluginNodes);

        IEnumerable<VimDiscoveryPluginNode> GetVimDiscoveryPluginNodes(int profileId, VirtualizationPlatform platform);

        void DeleteVimDiscoveryPluginNodes(int profileId, VirtualizationPlatform platform);
    }

    /// <summary>
    /// Store of the virtualization managers' service addresses.
    /// </summary>
    public interface IServiceURIDAL
    {
        IEnumerable<ServiceURI> GetVMServiceURIs();
    }
}
