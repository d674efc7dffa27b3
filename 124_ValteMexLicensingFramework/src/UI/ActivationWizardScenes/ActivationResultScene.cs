using System;
using System.Windows.Forms;
using ValteMex.Licensing.Framework.Diagnostic;
using log4net;
using ValteMex.Licensing.Framework.LARW;
using ValteMex.Licensing.Framework.Properties;

namespace ValteMex.Licensing.Framework.UI.ActivationWizardScenes
{
    public partial class ActivationResultScene : ActivationSceneBase
    { 

        public ActivationResultScene(ActivationParameters activationParameters) : base(activationParameters)
        {
            // The base constructor has already stored the parameters, so this reads them from the
            // field; an empty product name rejects the scene before any control is built.
            if (String.IsNullOrEmpty(this.activationParameters.ProductName))
            {
                throw new ArgumentNullException("productName");
            }

            InitializeComponent();
            // Keeping this in code instead of designer to avoid possible data loss from the resource when form changes.
            this.activationResultLabel.Text = Properties.Resources.LICFCODE_AK0_28; //Product license status
        }

        protected override void SceneControlChangedEventHandler(object sender, EventArgs e)
        {
            this.GetState();
        }

        public override void GetState()
        {
            // Success and non-success differ only in the first flag passed to the scene state.
            if (this.activationParameters.ActivationResultValue == ActivationResultValues.Success)
            {
                this.RaiseStateChanged(new SceneStateChangeEventArgs(false, false, true));
            }
            else
            {
                this.RaiseStateChanged(new SceneStateChangeEventArgs(true, false, true));
            }
        }

        // The wizard's last scene: its Next stays disabled, and no scene follows it.
        public override ActivationSceneBase GetNextScene()
        {
            return null;
        }

        public override void InitializeScene()
        {
            // A result that is neither Failure nor Success leaves the designer texts in place and
            // the support label hidden.
            if (activationParameters.ActivationResultValue == ActivationResultValues.Failure)
            {
                this.activationResultLabel.Text = Properties.Resources.ActivationResult_Result_Failure; //Product license activation failure
                this.activationMsgLabel.Text = Properties.Resources.ActivationResult_Message_Failure; //Refer to the result log file for details.
                if (!String.IsNullOrEmpty(this.activationParameters.ActivationResultErrorMessage))
                {
                    // The error message comes first, then a blank line, then the support text,
                    // e.g. "Timeout\r\n\r\nOnce you follow...".
                    this.activationSupportlMsgLabel.Text = String.Format("{0}{1}{2}", this.activationParameters.ActivationResultErrorMessage, Environment.NewLine + Environment.NewLine, Properties.Resources.ActivationResult_Message_Failure_Support); //Once you follow the steps, go to the customer portal and fill out a SUPPORT TICKET.
                }
                else
                {
                    this.activationSupportlMsgLabel.Text = Properties.Resources.ActivationResult_Message_Failure_Support; //Once you follow the steps, go to the customer portal and fill out a SUPPORT TICKET.
                }

                this.activationSupportlMsgLabel.Visible = true;
            }
            else if (activationParameters.ActivationResultValue == ActivationResultValues.Success)
            {
                this.activationResultLabel.Text = (String.IsNullOrEmpty(activationParameters.ProductFriendlyName) ?
                    String.Format(Properties.Resources.ActivationResult_Result_Success_Format, activationParameters.ProductName) : //Product license activation success message
                    String.Format("{0}{1}{2}", activationParameters.ProductFriendlyName, Environment.NewLine, Properties.Resources.ActivationResult_Result_Success));
                this.activationMsgLabel.Text = Properties.Resources.ActivationResult_Message_Success; //Thank you for activating your license.

                // Move the line down a half of a label height
                if (!String.IsNullOrEmpty(activationParameters.ProductFriendlyName))
                {
                    // The friendly-name text spans two lines, so the message drops 25 pixels, from
                    // Y=71 to Y=96.
                    this.activationMsgLabel.Location = new System.Drawing.Point(this.activationMsgLabel.Location.X, this.activationMsgLabel.Location.Y + 25);
                }
            }
            // The support link covers only the support URL, found case-insensitively; if the URL
            // is not in the text, the designer LinkArea(0, 0) leaves nothing clickable.
            string supportTicketUrl = Resources.SupportTicketURL;
            int startindex = this.activationSupportlMsgLabel.Text.IndexOf(supportTicketUrl, System.StringComparison.OrdinalIgnoreCase);
            if(startindex >= 0)
            {
                this.activationSupportlMsgLabel.LinkArea = new LinkArea(startindex, supportTicketUrl.Length);
            }
        }

        private void SupportTicketUrlClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Any failure to open the URL is swallowed, so the click does nothing.
                System.Diagnostics.Process.Start(Resources.SupportTicketURL);
            }
            catch (Exception)
            {
            };
        }
    }
}
