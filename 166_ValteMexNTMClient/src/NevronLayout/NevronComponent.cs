/*
 * Wraps a Nevron drawing view as a layout context and drawing component. The constructor stores
 * the view and its owning user control, then runs Configure to build the adapters that Nevron
 * layouts use to read shapes. The four getters treat 2D shapes as nodes and 1D shapes as links,
 * taken either from the view's current selection or from the document's active layer. They return
 * object, and the layout helpers cast the result back to a node list.
 */
using Nevron.Diagram;
using Nevron.Diagram.Layout;
using Nevron.Diagram.WinForm;
using ValteMex.NTM.Client.NevronForm;
using ValteMex.NTM.MapModel.Interface;
using ValteMex.Logging;

namespace ValteMex.NTM.Client.NevronLayout
{
    public class NevronComponent : NLayoutContext, IDrawingComponent
    {
        private readonly Log _log = new Log();
        public NDrawingView NDrawingView { get; private set; }
        public UserControlNevron UserControlNevron { get; set; }

        public NevronComponent(NDrawingView nDrawingView, UserControlNevron userControlNevron)
        {
            NDrawingView = nDrawingView;
            UserControlNevron = userControlNevron;
            Configure();
        }

        public void Configure()
        {
            GraphAdapter = new NShapeGraphAdapter();

            // Add extra logging for debugging null document issue
            _log.WarnFormat("NevronComponent.Configure: NDrawingView is null - {0}", NDrawingView == null);
            if (NDrawingView != null)
            {
                _log.WarnFormat("NevronComponent.Configure: NDrawingView.Document is null - {0}", NDrawingView.Document == null);
            }

            // Both body adapters are built over the document, so they are assigned only when the
            // view and its document exist. Otherwise only the graph adapter is set here.
            if (NDrawingView != null && NDrawingView.Document != null)
            {
                BodyAdapter = new NShapeBodyAdapter(NDrawingView.Document);
                BodyContainerAdapter = new NDrawingBodyContainerAdapter(NDrawingView.Document);
            }
        }

        /// <summary>
        /// Selection nodes are filtered, so unselected shapes and any 1D links never appear in the
        /// result.
        /// </summary>
        public object GetSelectedNodes()
        {
            return NDrawingView.Selection.Nodes.Filter(Nevron.Diagram.Filters.NFilters.Shape2D);
        }

        public object GetAllNodes()
        {
            return NDrawingView.Document.ActiveLayer.Children(Nevron.Diagram.Filters.NFilters.Shape2D);
        }

        public object GetSelectedLinks()
        {
            return NDrawingView.Selection.Nodes.Filter(Nevron.Diagram.Filters.NFilters.Shape1D);
        }

        public object GetAllLinks()
        {
            return NDrawingView.Document.ActiveLayer.Children(Nevron.Diagram.Filters.NFilters.Shape1D);
        }
    }
}
