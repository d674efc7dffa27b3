/*
 * Carries what the side bar needs to show node details: the map, the discovered node, its map end
 * point, a visibility flag, and callbacks for updated custom properties and node details.
 */
using ValteMex.NTM.Client.UserControls.MapEndPoint;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using System;
using System.Collections.Generic;

namespace ValteMex.NTM.Client.MapDetails
{
    public class SideBarNodeDetailsEventArgs : EventArgs
    {
        public MapData MapData { get; set; }

        public DiscoveredNodeEntry DiscoveredNode { get; set; }

        public Func<DiscoveredNodeEntry> OnCustomPropertiesUpdated { get; set; }

        public Action<List<string>, DiscoveredNodeEntry, MapEndPoint, NodeRole> OnNodeDetailsUpdated { get; set; }

        public bool MakeVisible { get; set; }
        public MapEndPoint MapEndPoint { get; set; }
    }
}
