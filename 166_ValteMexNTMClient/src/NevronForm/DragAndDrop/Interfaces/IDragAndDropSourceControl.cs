/*
 * Contract for a drag source. It lists its node controls and says whether a drag may start from a
 * given control. It supplies the nodes to drag and handles a NodesForDragDrop value.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace ValteMex.NTM.Client.NevronForm.DragAndDrop.Interfaces
{
    public interface IDragAndDropSourceControl
    {
        List<Control> GetNodeControls();

        bool CanDragAndDropStarted(object sourceControl);

        NodesForDragDrop GetNodesToDrag(object sourceControl);

        void ProcessDraggedNodes(NodesForDragDrop dragAndDropInfo);
    }
}
