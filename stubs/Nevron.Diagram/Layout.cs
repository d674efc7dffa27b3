// Stands in for the Nevron diagram layouts (Nevron.Diagram.Layout). Every layout places the 2D shapes
// plainly on a grid inside the layout area; the settings the program makes are kept and not used.
using System;
using System.Linq;
using Nevron.Dom;
using Nevron.GraphicsCore;

namespace Nevron.Diagram.Layout
{
    public enum LayoutDirection
    {
        TopToBottom,
        LeftToRight
    }

    public enum LayeredLayoutEdgeRouting
    {
        Polyline,
        Orthogonal
    }

    public enum LayeredLayoutNodeRank
    {
        TopMost,
        Optimal
    }

    public enum RelativeAlignment
    {
        Near,
        Center,
        Far
    }

    public enum PlugSpacingMode
    {
        None,
        Proportional,
        AutomaticCentered
    }

    public enum GridCellSizeMode
    {
        Default
    }

    public class NPlugSpacing
    {
        public PlugSpacingMode Mode { get; set; }

        public float Offset { get; set; }
    }

    public class NDesiredDistanceForce
    {
        public float DesiredDistance { get; set; }

        public float AttractionCoefficient { get; set; }

        public float RepulsionCoefficient { get; set; }
    }

    public class NShapeGraphAdapter
    {
    }

    public class NShapeBodyAdapter
    {
        public NShapeBodyAdapter(NDrawingDocument document)
        {
        }
    }

    public class NDrawingBodyContainerAdapter
    {
        private readonly NDrawingDocument _document;

        public NDrawingBodyContainerAdapter(NDrawingDocument document)
        {
            _document = document;
        }

        public virtual NRectangleF GetLayoutArea()
        {
            return _document == null ? NRectangleF.Empty : _document.Bounds;
        }
    }

    public class NLayoutContext
    {
        public NShapeGraphAdapter GraphAdapter { get; set; }

        public NShapeBodyAdapter BodyAdapter { get; set; }

        public NDrawingBodyContainerAdapter BodyContainerAdapter { get; set; }
    }

    public class NDrawingLayoutContext : NLayoutContext
    {
        public NDrawingLayoutContext(NDrawingDocument document, NNodeList nodes)
        {
            GraphAdapter = new NShapeGraphAdapter();
            BodyAdapter = new NShapeBodyAdapter(document);
            BodyContainerAdapter = new NDrawingBodyContainerAdapter(document);
        }
    }

    public abstract class NLayout
    {
        public bool MultiThreaded { get; set; }

        public string Name { get; set; }

        /// <summary>Places the 2D shapes of the list row by row, a grid cell apart, from the area's corner.</summary>
        public void Layout(NNodeList nodes, NLayoutContext context)
        {
            var shapes = nodes.OfType<NShape>().Where(s => !(s is NPathShape)).ToList();
            if (shapes.Count == 0)
            {
                return;
            }

            var area = context != null && context.BodyContainerAdapter != null
                ? context.BodyContainerAdapter.GetLayoutArea()
                : NRectangleF.Empty;
            var cell = shapes.Max(s => Math.Max(s.Width, s.Height)) + Spacing;
            var columns = (int)Math.Ceiling(Math.Sqrt(shapes.Count));
            for (var i = 0; i < shapes.Count; i++)
            {
                shapes[i].Center = new NPointF(area.X + cell * (i % columns + 0.5f), area.Y + cell * (i / columns + 0.5f));
            }
        }

        protected virtual float Spacing
        {
            get { return 40; }
        }
    }

    public class NLayeredGraphLayout : NLayout
    {
        public NLayeredGraphLayout()
        {
            PlugSpacing = new NPlugSpacing();
        }

        public LayoutDirection Direction { get; set; }

        public LayeredLayoutEdgeRouting EdgeRouting { get; set; }

        public LayeredLayoutNodeRank NodeRank { get; set; }

        public RelativeAlignment LayerAlignment { get; set; }

        public RelativeAlignment NodeAlignment { get; set; }

        public NPlugSpacing PlugSpacing { get; set; }

        public float LayerSpacing { get; set; }

        public float VertexSpacing { get; set; }

        public float SelfLoopSpacingFactor { get; set; }

        public bool StraightenLines { get; set; }

        public bool UseSingleBus { get; set; }

        public bool Compact { get; set; }
    }

    public class NOrthogonalGraphLayout : NLayout
    {
        public NOrthogonalGraphLayout()
        {
            PlugSpacing = new NPlugSpacing();
        }

        public NPlugSpacing PlugSpacing { get; set; }

        public bool Compact { get; set; }

        public float CellSpacing { get; set; }

        public GridCellSizeMode GridCellSizeMode { get; set; }
    }

    public class NSymmetricalLayout : NLayout
    {
        public NSymmetricalLayout()
        {
            DesiredDistanceForce = new NDesiredDistanceForce();
        }

        public NDesiredDistanceForce DesiredDistanceForce { get; private set; }

        public int MaxIterations { get; set; }

        public int MaxTime { get; set; }
    }

    public class NRegionLayout
    {
        public bool MultiThreaded { get; set; }
    }

    public class NRadialGraphLayout : NLayout
    {
        public NRadialGraphLayout()
        {
            RegionLayout = new NRegionLayout();
        }

        public NRegionLayout RegionLayout { get; private set; }

        public bool AutoSizeRings { get; set; }

        public float RingRadius { get; set; }
    }
}
