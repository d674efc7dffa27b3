/*
 * Event payload carrying a node list, integer-keyed edge style strings, a source bounding
 * rectangle and node/endpoint tuples; each property is settable and starts null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client.MapDetails
{
    public class CopyPasteEventArgs:EventArgs
    {
        public List<NodeData> NodesInBuffer { get; set; }
        public Dictionary<int,string> EdgesStyleType { get; set; }
        public RectangleF SourceNDrawDocumentBounds { get; set; }
        public List<Tuple<NodeData,List<NodeData>,EndPointData>> EndPointShapes { get; set; }
    }
}
