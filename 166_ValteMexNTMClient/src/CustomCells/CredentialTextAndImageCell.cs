/*
 * Draws a text cell with a small image beside its text, taking the image size and side from the
 * owning CredentialTextAndImageColumn and the text and image from a TextAndImage value. Paint
 * first widens the right padding by the image width so the base text painting leaves room. It then
 * puts the image at the left, just after the text, or against the right edge, centred vertically.
 */
namespace ValteMex.NTM.Client.CustomCells
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using ValteMex.NTM.Client.NetworkScan.Data;
    using System.Drawing.Drawing2D;

    public class CredentialTextAndImageCell : DataGridViewTextBoxCell
    {
        private CredentialTextAndImageColumn OwningTextAndImageColumn
        {
            get
            {
                return OwningColumn as CredentialTextAndImageColumn;
            }
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // This runs before base.Paint on every paint, so the text layout already leaves out a
            // strip as wide as the image on the right.
            cellStyle.Padding = new Padding(cellStyle.Padding.Left, cellStyle.Padding.Top, cellStyle.Padding.Right + OwningTextAndImageColumn.ImageSize.Width, cellStyle.Padding.Bottom);
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);

            TextAndImage textAndImg = value as TextAndImage;
            if (textAndImg != null && textAndImg.Image != null)
            {
                GraphicsContainer container = graphics.BeginContainer();
                graphics.SetClip(cellBounds);
                SizeF textSizeF = graphics.MeasureString(textAndImg.Text, cellStyle.Font);
                Point pt = cellBounds.Location;
                if (OwningTextAndImageColumn.IsImagePositionLeft)
                {
                    pt.X += 4;
                }
                else
                {
                    // The right padding here already includes the image width. Example: left 2,
                    // right 2+16=18, text 50 wide, cell 100: 20+50=70 < 100, so the image starts
                    // at X+52. When the text is too long, it goes to X + 100 - 18 - 4.
                    if (cellStyle.Padding.Right + cellStyle.Padding.Left + Convert.ToInt32(textSizeF.Width) < cellBounds.Width)
                    {
                        pt.X += cellStyle.Padding.Left + Convert.ToInt32(textSizeF.Width);
                    }
                    else
                    {
                        pt.X += cellBounds.Width - cellStyle.Padding.Right - 4;
                    } 
                }

                // Integer halves centre the image: a 30-high cell and a 16-high image give an
                // offset of 15 - 8 = 7.
                pt.Y += (cellBounds.Height / 2) - (OwningTextAndImageColumn.ImageSize.Height / 2);
                graphics.DrawImage(textAndImg.Image, pt.X, pt.Y, OwningTextAndImageColumn.ImageSize.Width, OwningTextAndImageColumn.ImageSize.Height);
                graphics.EndContainer(container);
            }
        }
    }
}
