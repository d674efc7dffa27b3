/*
 * Undoable command that adds node shapes, their lines and their map records to the map. Redo puts
 * everything back through the base class's AddElements, and Undo takes it out through
 * RemoveElements. After either one, the map's endpoint list is rebuilt from the node and edge
 * lists that result.
 */
namespace ValteMex.NTM.Client.UndoRedo
{
  using System.Collections.Generic;
  using ValteMex.NTM.MapModel.DataAbstractionLayer;
  using Nevron.Diagram;
  using ValteMex.NTM.Client.NevronForm;

  public class AddNodesToMapCommand : AddRemoveNodesBaseCommand
  {
    public static string Name
    {
      get { return "Added nodes to map"; }
    }

    public override string CommandName
    {
      get { return Name; }
    }

    public AddNodesToMapCommand(List<NodeData> nodes, List<EdgeData> edges, List<NRectangleShape> insertShapes, List<UndoRedoEdge> lineShapes, UserControlNevron userControlNevron)
      : base(nodes, edges, insertShapes, lineShapes, userControlNevron)
    {
    }

    public override void Redo()
    {
      Log.Debug("AddNodesToMapCommand Redo begin");

      AddElements();
      // Must run after AddElements, so that the endpoints are computed from edge and node lists
      // that already hold this command's data.
      UpdateEndpointsDictionary();

      Log.Debug("AddNodesToMapCommand Redo end");
    }

    public override void Undo()
    {
      Log.Debug("AddNodesToMapCommand Undo begin");

      RemoveElements();
      UpdateEndpointsDictionary();

      Log.Debug("AddNodesToMapCommand Undo end");
    }
  }
}
