/*
 * A check box cell that, after normal painting, writes its ToolTipText as a black label to the
 * right of the check box.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ValteMex.NTM.Client.CustomCells
{
    public class CustomDataGridViewCheckBoxCell : DataGridViewCheckBoxCell
    {
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);

            // The content bounds are relative to the cell, so adding cellBounds puts the label 2
            // pixels past the box and 8 pixels below the cell top.
            Rectangle checkboxArea = this.GetContentBounds(rowIndex);

            Point textLocation = new Point(cellBounds.X + checkboxArea.Right + 2, cellBounds.Y + 8);

            graphics.DrawString(this.ToolTipText, Control.DefaultFont, Brushes.Black, textLocation);
        }
    }
}
