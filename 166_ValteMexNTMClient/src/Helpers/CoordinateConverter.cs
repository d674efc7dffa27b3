/*
 * Maps a mouse position to drawing-document coordinates by dividing by the view's scale, adding
 * the viewport origin, then applying fixed offsets.
 */
using Nevron.Diagram.WinForm;
using System.Drawing;

namespace ValteMex.NTM.Client.Helpers
{
    public class CoordinateConverter
    {
        public static PointF ConvertMouseToDrawingDocument(int mouseX, int mouseY, NDrawingView drawingView, bool useMouseFault = true)
        {
            if (drawingView != null)
            { 
                // With offsets on, scale 2, viewport at (10,20) and mouse at (300,400): X =
                // 150+10-150 = 10 and Y = 200+20+200 = 420, because X subtracts its offset while Y
                // adds it.
                var faultX = useMouseFault ? 150 : 0;
                var faultY = useMouseFault ? 200 : 0;

                var documentCoordinateX = (mouseX / drawingView.ScaleX) + drawingView.Viewport.Location.X - faultX;
                var documentCoordinateY = (mouseY / drawingView.ScaleY) + drawingView.Viewport.Location.Y + faultY;

                return new PointF(documentCoordinateX, documentCoordinateY);
            }

            // Without a view, the mouse values return unscaled.
            return new PointF(mouseX, mouseY);
        }
    }
}
