/*
 * Carries a node update to listeners: the names of changed properties, the node data, the node's
 * role before the change and the map endpoint.
 */
using System;
using System.Collections.Generic;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.Client.UserControls.MapEndPoint;

namespace ValteMex.NTM.Client.MapDetails
{
    public class NodeDetailsUpdatedEventArgs : EventArgs
    {
        public List<string> ChangedProperties { get; set; }
        public NodeData Node { get; set; }
        public Common.Enums.NodeRole PrevNodeRole { get; set; }
        public MapEndPoint MapEndPoint { get; set; }
    }
}
