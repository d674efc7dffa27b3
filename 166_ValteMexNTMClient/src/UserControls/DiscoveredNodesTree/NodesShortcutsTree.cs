using System.Collections.Generic;
using System.Linq;
using Infragistics.Win.UltraWinTree;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client.UserControls.DiscoveredNodesTree
{
    /// <summary>
    /// One branch per open map (keyed by the map's name) holding the discovered nodes that stand
    /// on that map, grouped by role.
    /// </summary>
    public class NodesShortcutsTree : DiscoveredNodesTree
    {
        public override void FillTree(MapData mapData, List<DiscoveredNodeEntry> nodes, bool onlyUpdateChecks = false)
        {
            MapEntity = mapData;
            var mapName = mapData?.Name ?? string.Empty;
            var branch = ultraTree.GetNodeByKey(mapName);
            if (branch == null)
            {
                branch = ultraTree.Nodes.Add(mapName, mapName);
            }
            else if (!onlyUpdateChecks)
            {
                branch.Nodes.Clear();
            }
            if (!onlyUpdateChecks || branch.Nodes.Count == 0)
            {
                var onMap = new HashSet<int>((mapData?.Nodes ?? Enumerable.Empty<NodeData>())
                    .Where(n => n.DiscoveryResult != null)
                    .Select(n => n.DiscoveryResult.NodeID));
                FillBranch(branch.Nodes, mapName, (nodes ?? new List<DiscoveredNodeEntry>()).Where(n => onMap.Contains(n.NodeID)));
            }
            UpdateTree();
        }

        public override void UpdateCheckMarks(string mapName, List<NodeData> nodes2add, List<NodeData> nodes2remove)
        {
            var branch = ultraTree.GetNodeByKey(mapName);
            if (branch == null)
            {
                return;
            }
            SetChecks(branch.Nodes, nodes2add, true);
            SetChecks(branch.Nodes, nodes2remove, false);
        }

        public void RemoveMapBranch(string mapName)
        {
            var branch = ultraTree.GetNodeByKey(mapName);
            if (branch != null)
            {
                ultraTree.Nodes.Remove(branch);
                UpdateAndNotifyPreferredSize();
            }
        }

        public void RenameMap(string oldMapName, string newMapName)
        {
            var branch = ultraTree.GetNodeByKey(oldMapName);
            if (branch != null)
            {
                branch.Key = newMapName;
                branch.Text = newMapName;
            }
        }

        public new List<TreeNodeState> GetTreeState(bool onlyVisible)
        {
            return GetRowStates(onlyVisible);
        }

        public void SetTreeState(List<TreeNodeState> networkTreeViewState)
        {
            SetRowStates(networkTreeViewState);
        }
    }
}
