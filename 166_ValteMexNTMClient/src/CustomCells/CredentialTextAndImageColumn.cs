/*
 * A text box column whose cells are CredentialTextAndImageCell. It holds only the image size and
 * the side the image goes on, and each cell reads these from its owning column while painting.
 */
namespace ValteMex.NTM.Client.CustomCells
{
    using System.Windows.Forms;
    using System.Drawing;
    using ValteMex.NTM.Client.NetworkScan.Data;
    using System.Drawing.Drawing2D;

    public class CredentialTextAndImageColumn : DataGridViewTextBoxColumn
    {
        public CredentialTextAndImageColumn()
        {
            this.CellTemplate = new CredentialTextAndImageCell();
        }

        public Size ImageSize
        {
            get;
            set;
        }

        public bool IsImagePositionLeft
        {
            get;
            set;
        }

        private CredentialTextAndImageCell TextAndImageCellTemplate
        {
            get
            {
                return this.CellTemplate as CredentialTextAndImageCell;
            }
        }

        /// <summary>
        /// base.Clone does not copy the two added settings, so they are copied here and a cloned
        /// column paints the same way.
        /// </summary>
        public override object Clone()
        {
            CredentialTextAndImageColumn c = base.Clone() as CredentialTextAndImageColumn;
            c.ImageSize = this.ImageSize;
            c.IsImagePositionLeft = this.IsImagePositionLeft;
            return c;
        }
    }
}
