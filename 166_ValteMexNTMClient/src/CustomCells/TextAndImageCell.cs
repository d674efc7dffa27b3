/*
 * A text cell that can show an image to the left or right of its text. An image set on the cell
 * itself wins; otherwise the image of an owning TextAndImageColumn is used. Setting an image on
 * the cell also changes the cell's own padding so the text leaves space for it. Paint then draws
 * the image over the painted text at the image's own pixel size.
 */
namespace ValteMex.NTM.Client.CustomCells
{
    using System.Windows.Forms;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    public class TextAndImageCell : DataGridViewTextBoxCell
    {
        private Size imageSize;

        /// <summary>
        /// If the IsImagePositionLeft property value is true, the image that is associated with this cell is displayed left of the cell text.
        /// </summary>
        /// <remarks>The value is true by default.</remarks>
        public bool IsImagePositionLeft = true;

        /// <summary>
        /// The cell's own image; null means the cell falls back to the column's image when it
        /// belongs to a TextAndImageColumn.
        /// </summary>
        private Image imageValue;

        public Image Image
        {
            get
            {
                // Returns the cell's own image when one is set, or when there is no
                // TextAndImageColumn to fall back to; in that second case the result may be null.
                if (this.OwningColumn == null || this.OwningTextAndImageColumn == null || this.imageValue != null)
                {
                    return this.imageValue;
                }
                else
                {
                    return this.OwningTextAndImageColumn.Image;
                }
            }
            set
            {
                // Padding changes only when the image actually changes, and it is worked out at
                // that moment, so IsImagePositionLeft must be set before the image for the padding
                // to match the side.
                if (this.imageValue != value)
                {
                    Padding padding = this.InheritedStyle.Padding;
                    if (value == null)
                    {
                        this.imageValue = null;
                        // Clearing copies the inherited padding into the cell's own style, which
                        // undoes any image space added earlier.
                        this.Style.Padding = new Padding(padding.Left, padding.Top, padding.Right, padding.Bottom);
                    }
                    else
                    {
                        this.imageValue = value;
                        this.imageSize = value.Size;
                        if (this.IsImagePositionLeft)
                        {
                            // Example: a 16-pixel-wide image gives a left padding of 24, which is
                            // the image drawn 4 pixels in plus a 4-pixel gap before the text.
                            this.Style.Padding = new Padding(this.imageSize.Width + 8, padding.Top, padding.Right, padding.Bottom);
                        }
                        else
                        {
                            this.Style.Padding = new Padding(padding.Left, padding.Top, 4, padding.Bottom);
                        }
                    }
                }
            }
        }

        private TextAndImageColumn OwningTextAndImageColumn
        {
            get
            {
                return this.OwningColumn as TextAndImageColumn;
            }
        }

        /// <summary>
        /// Copies the private image state and the side so a clone shows the same image in the same
        /// place.
        /// </summary>
        public override object Clone()
        {
            TextAndImageCell cell = (TextAndImageCell)base.Clone();
            cell.imageValue = this.imageValue;
            cell.imageSize = this.imageSize;
            cell.IsImagePositionLeft = this.IsImagePositionLeft;
            return cell;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            if (this.Image != null)
            {
                GraphicsContainer container = graphics.BeginContainer();
                graphics.SetClip(cellBounds);
                Point point = cellBounds.Location;
                // An image on the left sits 4 pixels in from the top-left corner, matching the
                // image width + 8 padding set in the setter.
                if (this.IsImagePositionLeft)
                {
                    point.X += 4;
                    point.Y += 4;
                }
                else
                {
                    // Placed against the right edge of the cell.
                    point.X = cellBounds.Right - this.Image.Width;
                    point.Y += 2;
                }
                // Drawn at the size of the image in use, whether the cell's own or the column's.
                graphics.DrawImage(this.Image, point.X, point.Y, this.Image.Width, this.Image.Height);
                graphics.EndContainer(container);
            }
        }
    }
}
