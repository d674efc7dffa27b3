/*
 * Body container adapter that reports a fixed rectangle, given at construction, as the layout
 * area, so a layout keeps shapes within that region.
 */
using Nevron.Diagram;
using Nevron.Diagram.Layout;
using Nevron.GraphicsCore;

namespace ValteMex.NTM.Client.NevronLayout
{
    internal class NevronCustomBodyContainerAdapter : NDrawingBodyContainerAdapter
    {
        readonly NRectangleF layoutArea;
        public NevronCustomBodyContainerAdapter(NDrawingDocument document, NRectangleF layoutArea)
            : base(document)
        {
            this.layoutArea = layoutArea;
        }

        public override NRectangleF GetLayoutArea()
        {
            return layoutArea;
        }
    }
}
