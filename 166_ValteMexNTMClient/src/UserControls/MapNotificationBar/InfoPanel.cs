/*
 * A notification panel that shows a title, a description, an icon and a "learn more" link, with
 * each public property reading and writing the matching designer control directly. The constructor
 * stores a map profile id before the controls are built. Clicking the close picture passes that id
 * to NotificationBarMessageRejection1Helper and sends the panel to the back of its parent's
 * z-order. Clicking the link raises LearnMoreClicked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ValteMex.NTM.Client.UserControls.MapNotificationBar
{
    public partial class InfoPanel : UserControl
    {
        /// <summary>
        /// Set once in the constructor and used only when the panel is dismissed.
        /// </summary>
        private readonly string _mapProfileId;

        public string Title
        {
            get
            {
                return lblTitle.Text;
            }
            set
            {
                lblTitle.Text = value;
            }
        }

        public string Details
        {
            get
            {
                return lblDescription.Text;
            }
            set
            {
                lblDescription.Text = value;
            }
        }

        public Image Image
        {
            get
            {
                return imgInfo.Image;
            }
            set
            {
                imgInfo.Image = value;
            }
        }

        public string LearnMore
        {
            get
            {
                return linkLearnMore.Text;
            }
            set
            {
                linkLearnMore.Text = value;
            }
        }

        public event Action LearnMoreClicked;

        public InfoPanel(string mapProfileId)
        {
            _mapProfileId = mapProfileId;

            this.InitializeComponent();
        }

        private void BtnRemoveClick(object sender, EventArgs e)
        {
            // The id is recorded before the panel is hidden.
            NotificationBarMessageRejection1Helper.AddProfileId(_mapProfileId);
            // SendToBack only changes the z-order, so the panel stays in its parent's Controls
            // collection.
            this.SendToBack();
        }

        private void LinkLearnMoreLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Without this check, clicking the link with no subscriber would throw a
            // NullReferenceException.
            if (LearnMoreClicked != null)
            {
                LearnMoreClicked.Invoke();
            }
        }
    }
}
