/*
 * Bundles an end point's rectangle shape, data, node list and MapEndPoint control into one record.
 * Only MapEndPoint can be replaced after construction, and the node list is kept by reference, not
 * copied.
 */
using System.Collections.Generic;
using Nevron.Diagram;
using ValteMex.NTM.Client.UserControls.MapEndPoint;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client.UndoRedo
{
	public class UndoRedoEndPointSummary
	{
		public NRectangleShape Shape { get; private set; }

		public EndPointData Data { get; private set; }

		public List<NodeData> Nodes { get; private set; }

		public MapEndPoint MapEndPoint { get; set; }

		public UndoRedoEndPointSummary(NRectangleShape shape, EndPointData data, List<NodeData> nodes, MapEndPoint mapEndPoint)
		{
			Shape = shape;
			Data = data;
			Nodes = nodes;
			MapEndPoint = mapEndPoint;
		}
	}
}
