/*
 * Undoable alignment of a set of node shapes. It holds the shapes together with index-matched
 * lists of their locations before and after alignment. Undo writes back the old locations and Redo
 * writes the new ones, moving each label along; ports are fixed once at the end, all with history
 * paused and the view inside BeginInit/EndInit.
 */
namespace ValteMex.NTM.Client.UndoRedo
{
  using System.Collections.Generic;
  using ValteMex.NTM.Client.NevronForm;
  using Nevron.Diagram;
  using Nevron.GraphicsCore;
  using ValteMex.Logging;

  public class AlignmentCommand : IUndoRedoCommand
  {
    private static readonly Log Log = new Log();

    private readonly UserControlNevron userControlNevron;
    private readonly List<NRectangleShape> selectedNodes;
    private readonly List<NPointF> locationsBefore;
    private readonly List<NPointF> locationsAfter;

    public static string Name
    {
      get { return "Alignment"; }
    }

    public string CommandName
    {
      get { return Name; }
    }

    /// <summary>
    /// The lists are kept by reference, not copied. Both location lists need at least as many
    /// entries as selectedNodes, matched by index.
    /// </summary>
    public AlignmentCommand(UserControlNevron userControlNevron, List<NRectangleShape> selectedNodes, List<NPointF> locationsBefore, List<NPointF> locationsAfter)
    {
      this.userControlNevron = userControlNevron;
      this.selectedNodes = selectedNodes;
      this.locationsBefore = locationsBefore;
      this.locationsAfter = locationsAfter;
    }


    public void Undo()
    {
      Log.Debug("AlignmentCommand Undo begin");
      var service = userControlNevron.HistoryService;
      service.Pause();

      userControlNevron.nDrawingView.BeginInit();
      // Index i pairs a shape with its location; for example, selectedNodes[2] gets
      // locationsBefore[2].
      for (int i = 0; i < selectedNodes.Count; i++)
      {
        selectedNodes[i].Location = locationsBefore[i];
        userControlNevron.AdjustLabelPostion(selectedNodes[i]);
      }
      // Called once after every shape has moved, not once per shape.
      userControlNevron.FixPorts(userControlNevron, selectedNodes);
      userControlNevron.nDrawingView.EndInit();

      service.Resume();
      Log.Debug("AlignmentCommand Undo end");
    }

    public void Redo()
    {
      Log.Debug("AlignmentCommand Redo begin");
      var service = userControlNevron.HistoryService;
      service.Pause();

      userControlNevron.nDrawingView.BeginInit();
      // Same loop as Undo, but using the after-alignment locations.
      for (int i = 0; i < selectedNodes.Count; i++)
      {
        selectedNodes[i].Location = locationsAfter[i];
        userControlNevron.AdjustLabelPostion(selectedNodes[i]);
      }
      userControlNevron.FixPorts(userControlNevron, selectedNodes);
      userControlNevron.nDrawingView.EndInit();

      service.Resume();
      Log.Debug("AlignmentCommand Redo end");
    }
  }
}
