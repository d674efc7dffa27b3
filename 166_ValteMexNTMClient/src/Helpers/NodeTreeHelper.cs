using System;
using System.Linq;
using Infragistics.Win.UltraWinTree;

namespace ValteMex.NTM.Client.Helpers
{
    /// <summary>
    /// Searches of the node trees.
    /// </summary>
    public static class NodeTreeHelper
    {
        /// <summary>
        /// True when a leaf at any depth below the given rows passes the check.
        /// </summary>
        public static bool FindAtLeastOneLeafNodeInTree(TreeNodesCollection nodes, Func<UltraTreeNode, bool> isMatch)
        {
            return nodes.Any(node => node.HasNodes
                ? FindAtLeastOneLeafNodeInTree(node.Nodes, isMatch)
                : isMatch(node));
        }
    }
}
