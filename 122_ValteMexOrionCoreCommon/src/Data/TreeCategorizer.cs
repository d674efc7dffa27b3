/*
 * Categorizes items by a path of segments stored in a tree. The splitter turns an item into
 * segments, and Add walks or creates one node per segment and stores the data on the last node.
 * LookUp walks the same path to find the data. When the lookup misses, it can fall back to the
 * nearest ancestor that carries data, using the Parent link each node keeps.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.Data
{
    public class TreeCategorizer<TItem, TSegment, TLeafData>
    {
        private class TreeNode
        {
            /// <summary>
            /// HasData separates a stored value from the default of TLeafData, since that default,
            /// such as 0 or null, may also be stored as real data.
            /// </summary>
            public bool HasData { get; set; }

            public TLeafData Data { get; set; }

            public TreeNode Parent { get; set; }

            public Dictionary<TSegment, TreeNode> Nodes { get; private set; }

            public TreeNode()
            {
                HasData = false;
                Nodes = new Dictionary<TSegment, TreeNode>();
            }
        }

        private Func<TItem, IEnumerable<TSegment>> splitter;
        private TreeNode root = new TreeNode();

        public TreeCategorizer(Func<TItem, IEnumerable<TSegment>> splitter)
        {
            if (splitter == null)
            {
                throw new ArgumentNullException(nameof(splitter));
            }

            this.splitter = splitter;
        }

        public void Add(TItem item, TLeafData data)
        {
            var node = this.root;
            foreach (var segment in this.splitter(item))
            {
                TreeNode newNode;
                // Segments are matched with the default equality of TSegment through the child
                // dictionary.
                if (!node.Nodes.TryGetValue(segment, out newNode))
                {
                    node.Nodes[segment] = newNode = new TreeNode { Parent = node };
                }
                node = newNode;
            }

            // Adding the same path again overwrites the data on the end node, and an item with no
            // segments stores its data on the root.
            node.Data = data;
            node.HasData = true;
        }

        public TLeafData LookUp(
            TItem item,
            TLeafData defaultCategory = default(TLeafData),
            TreeSearchType searchType = TreeSearchType.ExactOrClosestParent,
            bool throwIfNotFound = false)
        {
            var node = this.root;
            bool notFound = false;
            foreach (var segment in this.splitter(item))
            {
                TreeNode newNode;
                if (!node.Nodes.TryGetValue(segment, out newNode))
                {
                    notFound = true;
                    // The walk stops at the deepest node that matched, which is where the parent
                    // search below begins.
                    break;
                }
                node = newNode;
            }

            if (node.HasData && notFound == false)
            {
                return node.Data;
            }

            if (searchType == TreeSearchType.Exact)
            {
                if (throwIfNotFound)
                    throw new KeyNotFoundException($"{item}");
                return defaultCategory;
            }
            
            // Climbs from that node, itself included, up to the root. Example: with data only on
            // a/b, looking up a/b/c stops at b and returns its data. Looking up a alone finds no
            // data on a or on the root, so it returns defaultCategory or throws.
            while (true)
            {
                if (node.HasData)
                {
                    return node.Data;
                }
                node = node.Parent;
                if (node == null)
                {
                    if (throwIfNotFound)
                        throw new KeyNotFoundException($"{item}");
                    return defaultCategory;
                }
            }
        }
    }

    public enum TreeSearchType
    {
        Exact,
        ExactOrClosestParent
    }
}
