/*
 * A text box column that supplies a default image to its TextAndImageCell cells. When an image is
 * set, the left padding of the default cell style becomes the image width. Cells fall back to this
 * image whenever they have none of their own.
 */
namespace ValteMex.NTM.Client.CustomCells
{
    using System.Windows.Forms;
    using System.Drawing;

    public class TextAndImageColumn : DataGridViewTextBoxColumn
    {
        private Size imageSize;

        private Image imageValue;

        public TextAndImageColumn()
        {
            this.CellTemplate = new TextAndImageCell();
        }

        public Image Image
        {
            get
            {
                return this.imageValue;
            }
            set
            {
                // A null value clears the image and its size.
                if (this.Image != value)
                {
                    this.imageValue = value;
                    this.imageSize = value != null ? value.Size : Size.Empty;
                    // The padding is applied only when an inherited style exists; otherwise only
                    // the image and its size are stored. A 16-wide image gives a left padding of
                    // 16, and a null image gives 0.
                    if (this.InheritedStyle != null)
                    {
                        Padding inheritedPadding = this.InheritedStyle.Padding;
                        this.DefaultCellStyle.Padding = new Padding(this.imageSize.Width, inheritedPadding.Top, inheritedPadding.Right, inheritedPadding.Bottom);
                    }
                }
            }
        }
        private TextAndImageCell TextAndImageCellTemplate
        {
            get
            {
                return this.CellTemplate as TextAndImageCell;
            }
        }

        internal Size ImageSize
        {
            get
            {
                return this.imageSize;
            }
        }

        /// <summary>
        /// Copies the image and its size so a cloned column keeps the same fallback image.
        /// </summary>
        public override object Clone()
        {
            TextAndImageColumn c = base.Clone() as TextAndImageColumn;
            c.imageValue = this.imageValue;
            c.imageSize = this.imageSize;
            return c;
        }
    }
}
