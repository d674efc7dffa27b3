using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ValteMex.NTM.Client.UserControls.CustomTreeNode
{
    /// <summary>
    /// A node of the custom tree: a tree node with the icon (image-list key and image) it is drawn
    /// with; setting the icon selects that key for the node.
    /// </summary>
    public class CustomTreeNodeItem : TreeNode
    {
        private KeyValuePair<string, Image> _icon;

        public KeyValuePair<string, Image> Icon
        {
            get { return _icon; }
            set
            {
                _icon = value;
                ImageKey = SelectedImageKey = value.Key;
            }
        }
    }

    /// <summary>Raised when a node is dropped on the custom tree.</summary>
    public class CustomTreeNodeEventArgs : EventArgs
    {
    }
}
