using ValteMex.Logging;
using ValteMex.Data.Utility;
using System.Linq;

namespace ValteMex.Data.Query.LogicalQueryPlan
{
  class ProjectionRemover : OpVisitorOfT<Node>
  {
    private static Log log = new Log();


    /// <summary>
    /// Go over Query Plan nodes and remove projection states.
    /// Current filtering Logic
    /// Only projections that are direct children of a Union are considered.
    /// Does the projection contains compute column ? => we keep the projection to compute the value
    /// </summary>
    /// <param name="queryPlan"></param>
    internal void ProcessQueryPlan(QueryPlan queryPlan)
    {
      ArgumentCheck.NotNull(queryPlan, nameof(queryPlan));

      VisitNode(queryPlan.Root);

    }

    internal override Node Visit(UnionOp unionOp, Node unionNode)
    {
      // Copies the children first so that ReplaceChild can change the node while this loop runs.
      var children = unionNode.Children.ToList();
      int i = 0;
      foreach (var child in children)
      {
        if (child.Op is ProjectionOp && CanProjectionBeRemoved((ProjectionOp)child.Op))
        {
          // The projection is taken out by putting its only child into its slot; position i keeps
          // the order of the union branches.
          unionNode.ReplaceChild(i, child.Children[0]);
        }
        i++;
      }
      // Only the direct children of this union are checked; deeper nodes are not visited from
      // here.
      return unionNode;
    }

    private bool CanProjectionBeRemoved(ProjectionOp projectionOp)
    {
      foreach (var varRef in projectionOp.Outputs)
      {
        // A computed output needs the projection to work out its value, so the projection must
        // stay.
        if (varRef.Kind == VarRefKind.Computed)
        {
          return false;
        }
      }
      return true;
    }

  }
}
