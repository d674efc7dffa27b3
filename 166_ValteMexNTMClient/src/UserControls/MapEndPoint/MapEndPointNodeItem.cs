using System.Collections.Generic;
using System.Drawing;
using Infragistics.Win.UltraWinTree;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client.UserControls.MapEndPoint
{
    /// <summary>
    /// A row of the end point tree: a role group (Tag holds the role) or a device (Tag holds its
    /// node); the icon is drawn left of the text.
    /// </summary>
    public class MapEndPointNodeItem : UltraTreeNode
    {
        private KeyValuePair<string, Image> _icon;

        public MapEndPointNodeItem(NodeRole? role)
        {
            Tag = role;
        }

        public MapEndPointNodeItem(NodeData node)
        {
            Tag = node;
        }

        public string NodeName { get; set; }

        public KeyValuePair<string, Image> Icon
        {
            get { return _icon; }
            set
            {
                _icon = value;
                LeftImages.Clear();
                if (value.Value != null)
                {
                    LeftImages.Add(value.Value);
                }
            }
        }
    }
}
