/*
 * Shared undo and redo logic for commands that put a set of node rectangles on the Nevron diagram
 * or take them off, along with their label shapes, their connecting lines and the matching node
 * and edge records in MapEntity. A subclass calls AddElements or RemoveElements from its Redo or
 * Undo, then UpdateEndpointsDictionary. Both paths pause the history service and selection events
 * while shapes change, so these changes are not recorded or reported as user edits.
 * RemoveNodesFromMapData decides whether the records are added to and removed from MapEntity or
 * only have IsSummarized toggled. The command keeps its own lists, so removed shapes remain
 * reachable and can be added again.
 */
namespace ValteMex.NTM.Client.UndoRedo
{
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Linq;
  using Nevron.Diagram;
  using Nevron.Dom;
  using ValteMex.NTM.Client.NevronForm;
  using Helpers;
  using ValteMex.NTM.Client.UserControls;
  using ValteMex.NTM.Client.UserControls.MapEndPoint;
  using ValteMex.NTM.Data.Models.Discovery;
  using ValteMex.NTM.MapModel.DataAbstractionLayer;
  using Nevron.GraphicsCore;
  using EdgeData = ValteMex.NTM.MapModel.DataAbstractionLayer.EdgeData;
  using NodeData = ValteMex.NTM.MapModel.DataAbstractionLayer.NodeData;
  using ObjectExtension = ValteMex.NTM.Topology.Calculation.ObjectExtension;
  using ValteMex.Logging;

  public abstract class AddRemoveNodesBaseCommand : IUndoRedoCommand
  {
    protected static readonly Log Log = new Log();

    protected readonly List<NodeData> nodes = new List<NodeData>();
    protected readonly List<EdgeData> edges = new List<EdgeData>();
    protected readonly List<NRectangleShape> insertShapes = new List<NRectangleShape>();
    protected readonly UserControlNevron UserControlNevron;
    /// <summary>
    /// Not readonly, because AddElements and RemoveNevronElements replace it with a copy that has
    /// the null entries dropped.
    /// </summary>
    protected List<UndoRedoEdge> lineShapes = new List<UndoRedoEdge>();

    public abstract string CommandName { get; }

    public abstract void Undo();

    public abstract void Redo();

    public List<NRectangleShape> InsertedNodes
    {
      get { return insertShapes; }
    }

    public List<NodeData> Nodes
    {
      get { return nodes; }
    }

    /// <summary>
    /// When false, the nodes stay in MapEntity and only their IsSummarized flag changes, and the
    /// network tree update is skipped.
    /// </summary>
    protected virtual bool RemoveNodesFromMapData
    {
      get { return true; }
    }

    /// <summary>
    /// The items are copied into the command's own lists, so later adds or removes on the caller's
    /// lists do not affect it; null line entries are dropped.
    /// </summary>
    public AddRemoveNodesBaseCommand(List<NodeData> nodes, List<EdgeData> edges, List<NRectangleShape> insertShapes, List<UndoRedoEdge> lineShapes, UserControlNevron userControlNevron)
    {
      this.nodes.AddRange(nodes);
      this.edges.AddRange(edges);
      this.insertShapes.AddRange(insertShapes);
      this.lineShapes.AddRange(lineShapes.Where(line => line != null));
      this.UserControlNevron = userControlNevron;
    }

    /// <summary>
    /// Rebuilds MapEntity.EndPoints from scratch out of the current edges and each node's
    /// DiscoveryResult, so it has to run after the node and edge lists have changed.
    /// </summary>
    protected void UpdateEndpointsDictionary()
    {
      var map = UserControlNevron.MapEntity;

      map.EndPoints = MapEndPointHelper.GetMapEndPoints(map.Edges, map.Nodes.Select(x => x.DiscoveryResult).ToList());
    }

    protected void RemoveElements()
    {
      // The control only lets nodes and edges be deleted while these flags are set; they are
      // cleared again at the end of this method.
      UserControlNevron.AllowRemoveNode = true;
      UserControlNevron.AllowRemoveEdge = true;
      UserControlNevron.DisableShapeFormEvents();

      UserControlNevron.nDrawingView.Selection.DeselectAll();
      // Mouse handlers are unhooked so that removed shapes stop raising hover events; AddElements
      // hooks them up again.
      foreach (var shape in insertShapes)
      {
        shape.MouseEnter -= UserControlNevron.NodeShapeMouseEnter;
        shape.MouseLeave -= UserControlNevron.NodeShapeMouseLeave;
      }

      UserControlNevron.DisableSelectionEvents();
      // Pausing history keeps the shape removals from becoming history entries of their own, and
      // it is resumed before the map data changes.
      UserControlNevron.HistoryService.Pause();

      RemoveNevronElements();

      UserControlNevron.HistoryService.Resume();
      UserControlNevron.EnableSelectionEvents();

      if (RemoveNodesFromMapData)
      {
        foreach (var edge in edges)
        {
          UserControlNevron.MapEntity.Edges.Remove(edge);
        }

        foreach (var node in nodes)
        {
          UserControlNevron.MapEntity.Nodes.Remove(node);
        }
      }
      else
      {
        foreach (var node in nodes)
        {
          node.IsSummarized = true;
        }
      }

      UserControlNevron.EnableShapeFormEvents();
      UserControlNevron.AllowRemoveNode = false;
      UserControlNevron.AllowRemoveEdge = false;
      // The removed nodes go in the third argument, while AddElements passes the added nodes in
      // the second.
      if (RemoveNodesFromMapData)
      {
        UserControlNevron.RaiseUpdateNetworkTreeChecks(UserControlNevron.MapEntity.Name, null, nodes);
      }
    }

    /// <summary>
    /// Several lines can share one bundling ellipse; removedBundlingShapes makes sure each ellipse
    /// is detached at most once. Lines and rectangles are detached only while they still have a
    /// parent.
    /// </summary>
    private void RemoveNevronElements()
    {
      UserControlNevron.nDrawingView.BeginInit();
      var removedBundlingShapes = new List<NEllipseShape>();

      lineShapes = lineShapes.Where(line => line != null).ToList();
      foreach (var line in lineShapes)
      {
        var tag = line.LineShape.Tag as EdgeShapeTag;
        if (tag != null && tag.Etherchannel != null && tag.Etherchannel.Shape != null &&
            !removedBundlingShapes.Contains(tag.Etherchannel.Shape))
        {
          //when the shape is attached to its parent it cannot be attached to another parent
          //and it cannot be deleted as a child node
          if (tag.Etherchannel.Shape.ParentNode != null)
          {
            UserControlNevron.RemoveChildNode(tag.Etherchannel.Shape);
          }
          removedBundlingShapes.Add(tag.Etherchannel.Shape);
        }

        if (line.LineShape.ParentNode != null)
        {
          UserControlNevron.RemoveChildNode(line.LineShape);
        }
      }

      foreach (var rectangle in insertShapes)
      {
        // The label connector is hidden before the rectangle and its separate label shape are
        // detached.
        rectangle.LabelConnector().Visible = false;
        UserControlNevron.RemoveChildNode(rectangle);
        UserControlNevron.RemoveChildNode(rectangle.LabelShape());
      }

      UserControlNevron.nDrawingView.EndInit();
    }

    /// <summary>
    /// Mirrors RemoveElements: shapes are attached with history and selection events paused, mouse
    /// handlers are hooked again, and then the map records are added back or have IsSummarized
    /// cleared.
    /// </summary>
    protected void AddElements()
    {
      UserControlNevron.DisableShapeFormEvents();
      UserControlNevron.nDrawingView.Selection.DeselectAll();

      UserControlNevron.DisableSelectionEvents();
      UserControlNevron.HistoryService.Pause();

      AddNevronElements();
      UserControlNevron.HistoryService.Resume();
      UserControlNevron.EnableSelectionEvents();

      lineShapes = lineShapes.Where(line => line != null).ToList();
      foreach (var shape in insertShapes)
      {
        shape.MouseEnter += UserControlNevron.NodeShapeMouseEnter;
        shape.MouseLeave += UserControlNevron.NodeShapeMouseLeave;
      }

      if (RemoveNodesFromMapData)
      {
        UserControlNevron.MapEntity.Edges.AddRange(edges);
        UserControlNevron.MapEntity.Nodes.AddRange(nodes);
      }
      else
      {
        foreach (var node in nodes)
        {
          node.IsSummarized = false;
        }
      }
      // Runs after the data step, so icons are drawn against the updated map.
      UpdateNodeIcons(insertShapes);
      UserControlNevron.EnableShapeFormEvents();
      UserControlNevron.EnableSelectionEvents();

      // Leaves the shapes that were put back unselected.
      UserControlNevron.nDrawingView.Selection.Deselect(new NNodeList(insertShapes));
      if (RemoveNodesFromMapData)
      {
        UserControlNevron.RaiseUpdateNetworkTreeChecks(UserControlNevron.MapEntity.Name, nodes, null);
      }
    }

    /// <summary>
    /// Copies each shape's current location and bounds back into its NodeData, then redraws the
    /// icon. For example, a shape at (120, 80) with bounds 40×30 sets Style.Location to (120, 80)
    /// and Size to 40×30. The highlight argument is true only when the node has hidden neighbours
    /// and its shape is selected.
    /// </summary>
    private void UpdateNodeIcons(IEnumerable<NRectangleShape> shapes)
    {
      foreach (NRectangleShape shape in shapes)
      {
        NodeData nodeData = shape.NodeData();
        nodeData.Style.Location = shape.Location.ToPointF();
        nodeData.Size = new SizeF(shape.Bounds.Width, shape.Bounds.Height);
        UserControlNevron.UpdateNodeIcon(nodeData, shape, UserControlNevron.HasHiddenNeighbors(nodeData) && UserControlNevron.IsNodeSelected(shape), false);
      }
    }

    private void AddNevronElements()
    {
      UserControlNevron.nDrawingView.BeginInit();

      // Rectangles and labels are attached first, and each label connector is pointed back at its
      // label shape; the lines and their plugs follow.
      foreach (var rectangle in insertShapes)
      {
        UserControlNevron.AddChildNode(rectangle);
        UserControlNevron.AddChildNode(rectangle.LabelShape());
        rectangle.LabelConnector().ToShape = rectangle.LabelShape();
      }
      var addedBundlingShapes = new List<NEllipseShape>();
      foreach (var line in lineShapes)
      {
        var tag = line.LineShape.Tag as EdgeShapeTag;
        if (tag != null && tag.Etherchannel != null && tag.Etherchannel.Shape != null &&
            !addedBundlingShapes.Contains(tag.Etherchannel.Shape))
        {
          // Each shared bundling ellipse is attached once, before the first line that refers to
          // it.
          UserControlNevron.AddChildNode(tag.Etherchannel.Shape);
          addedBundlingShapes.Add(tag.Etherchannel.Shape);
        }

        UserControlNevron.AddChildNode(line.LineShape);
        line.LineShape.StartPlug.Connect(line.StartPort);
        line.LineShape.EndPlug.Connect(line.EndPort);
        // Keeps the lines drawn beneath the node shapes.
        line.LineShape.SendToBack();
      }
      UserControlNevron.nDrawingView.EndInit();
    }

    /// <summary>
    /// Acts only when IsEmpty reports that insertShapes is empty, that is, for a command that holds
    /// node records with no shapes.
    /// </summary>
    protected void AddNodesToMapData()
    {
      if (ObjectExtension.IsEmpty(insertShapes))
      {
        foreach (var node in nodes)
        {
          UserControlNevron.MapEntity.Nodes.Add(node);
        }
        UserControlNevron.RaiseUpdateNetworkTreeChecks(UserControlNevron.MapEntity.Name, nodes, null);
      }
    }

    /// <summary>
    /// Counterpart of AddNodesToMapData with the same empty-shape condition; the nodes are passed
    /// as removed in the tree update.
    /// </summary>
    protected void RemoveNodesToMapData()
    {
      if (ObjectExtension.IsEmpty(insertShapes))
      {
        foreach (var node in nodes)
        {
          UserControlNevron.MapEntity.Nodes.Remove(node);
        }
        UserControlNevron.RaiseUpdateNetworkTreeChecks(UserControlNevron.MapEntity.Name, null, nodes);
      }
    }
  }
}
