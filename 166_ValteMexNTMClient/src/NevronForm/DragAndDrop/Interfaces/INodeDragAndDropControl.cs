/*
 * Contract for a control that exposes its drag-and-drop source control.
 */
using System.Windows.Forms;

namespace ValteMex.NTM.Client.NevronForm.DragAndDrop.Interfaces
{
    public interface INodeDragAndDropControl
    {
        IDragAndDropSourceControl GetSourceControl();
    }
}
