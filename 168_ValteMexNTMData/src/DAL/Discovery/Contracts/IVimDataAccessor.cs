/*
 * Extends IVimDiscoveryDAL with reads of VimDiscoveryPluginNode entries, all of them or by node
 * ids, reads of parent DC node ids, and deletes of all entries or per node.
 */
using System.Collections.Generic;
using ValteMex.VIM.Common;
using ValteMex.VIM.Data;

namespace ValteMex.NTM.Data.DAL.Discovery.Contracts
{
    public interface IVimDataAccessor : IVimDiscoveryDAL
    {
        List<VimDiscoveryPluginNode> FetchAll();
        IEnumerable<int> GetAllParentDCNodeIds();
        List<VimDiscoveryPluginNode> FetchAllByNodeIds(int[] ids);

        void DeleteVimDiscoveryPluginNodes();
        void RemoveByNodeId(int nodeId);
    }
}
