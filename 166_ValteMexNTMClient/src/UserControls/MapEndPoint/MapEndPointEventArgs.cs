/*
 * Event data that carries a hosted diagram shape together with its map end point and node data.
 */
using System;
using Nevron.Diagram;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client.UserControls.MapEndPoint
{
    public class MapEndPointEventArgs : EventArgs
    {
        /// <summary>
        /// All three properties are settable and unchecked, so any of them may be null.
        /// </summary>
        public NWinFormControlHostShape Shape { get; set; }
        public MapEndPoint MapEndPoint { get; set; }
        public NodeData Node { get; set; }
    }
}
