/*
 * A connector-drawing tool that sets the mouse cursor while a line is being drawn. It shows a
 * denied cursor unless the line runs between two different rectangle shapes. Both cursors are
 * built once, from embedded bitmaps, in the static constructor and are shared by every instance.
 * On each mouse move the tool picks a cursor first and then hands the move to the base tool.
 */
using System.Drawing;
using Nevron.Diagram;
using Nevron.Diagram.WinForm;
using ValteMex.NTM.Client.Properties;
using System.Windows.Forms;

namespace ValteMex.NTM.Client.NevronForm
{
    public sealed class NtmCreateConnectorTool : NCreateConnectorTool
    {
        public const string ToolName = "NtmCreateConnectorTool";
        internal static readonly Cursor DeniedCursor;
        internal static readonly Cursor DefaultCursor;

        /// <summary>
        /// Runs once, before the class is first used: each bitmap is turned into an icon handle,
        /// which the Cursor constructor can wrap.
        /// </summary>
        static NtmCreateConnectorTool()
        {
            var denied = new Bitmap(Resources.Cannot_be_drawn_icon16x16);
            var icon = Icon.FromHandle(denied.GetHicon());
            DeniedCursor = new Cursor(icon.Handle);

            var def = new Bitmap(Resources.Connect_Devices_mouse_pointer);
            var defaultIcon = Icon.FromHandle(def.GetHicon());
            DefaultCursor = new Cursor(defaultIcon.Handle);
        }

        /// <summary>
        /// With no preview line, nothing is being drawn, so the default cursor is returned.
        /// </summary>
        internal Cursor GetCursor(NLineShape line)
        {
            if (line != null)
            {
                var startShape = GetFromShape();

                var endShape = GetToShape();

                var startNRectangleShape = startShape as NRectangleShape;
                var endNRectangleShape = endShape as NRectangleShape;

                // The as casts give null for an end that is missing or is not a rectangle shape;
                // either case is denied.
                if (startNRectangleShape == null || endNRectangleShape == null)
                    return DeniedCursor;

                // Reference equality: a line from a shape back to the same shape is denied.
                if (startNRectangleShape == endNRectangleShape)
                    return DeniedCursor;

                return DefaultCursor;
            }
            return DefaultCursor;
        }

        public override bool ProcessMouseMove(MouseEventArgs e)
        {
            // A preview that is not an NLineShape casts to null and yields the default cursor.
            var cur = GetCursor(Preview as NLineShape);
            RequestReadyToActivateCursor(cur);
            return base.ProcessMouseMove(e);
        }
    }
}
