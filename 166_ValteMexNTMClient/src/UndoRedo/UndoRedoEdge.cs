/*
 * Records a diagram line together with the ports its start and end plugs held, read once in the
 * constructor, so later reconnection of the plugs does not change the stored ports.
 */
using Nevron.Diagram;

namespace ValteMex.NTM.Client.UndoRedo
{
	public class UndoRedoEdge
	{
		public NPathShape LineShape { get; set; }

		public NPort StartPort { get; set; }

		public NPort EndPort { get; set; }

		public UndoRedoEdge(NPathShape lineShape)
		{
			LineShape = lineShape;
			StartPort = lineShape.StartPlug.InwardPort;
			EndPort = lineShape.EndPlug.InwardPort;
		}

		public override string ToString()
		{
			return $"{StartPort} {LineShape} {EndPort}";
		}
	}
}
