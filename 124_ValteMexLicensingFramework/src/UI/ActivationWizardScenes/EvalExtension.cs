/*
 * Lets the user extend an evaluation by choosing a license file, then installs it and moves on to
 * the result scene. InitializeScene fills the texts from SceneResourceManager. Choosing a file in
 * the browse dialog or typing a path updates licenseFileName and calls GetState, which raises a
 * state change whose second flag is true only when that file exists. GetNextScene loads and
 * installs the license and records Success or Failure in the shared activationParameters, which
 * ActivationResultScene reads to pick its messages.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Resources;
using ValteMex.Licensing.Framework.Diagnostic;
using log4net;
using System.Windows.Forms;
using ValteMex.Licensing.Framework.LARW;

namespace ValteMex.Licensing.Framework.UI.ActivationWizardScenes
{
    /// <summary>
    /// Represents the control of Product Extension instructions.
    /// </summary>
    public partial class EvalExtension : ActivationSceneBase
    {
        /// <summary>
        /// Path last typed or chosen by the user; null until then. GetState checks it and
        /// GetNextScene reads it.
        /// </summary>
        private string licenseFileName;

        /// <summary>
        /// Initializes a new instance of the EvalExtension class.
        /// </summary>
        public EvalExtension(ActivationParameters activationParameters) : base(activationParameters)
        {
            // The product name must be present before any controls are built; the portal link URL
            // is formatted with it later.
            if (String.IsNullOrEmpty(this.activationParameters.ProductName))
            {
                throw new ArgumentNullException("this.activationParameters.ProductName");
            }
            InitializeComponent();
            this.browseButton.Text = Properties.Resources.LICFCODE_AK0_17; //Browse...
            this.licenseFileLocationLbl.Text = Properties.Resources.LICFCODE_AK0_29; //License file location:
        }

        /// <summary>
        /// Validates if the license file is valid.
        /// </summary>
        public override void GetState()
        {
            // An empty path, a missing file and an exception from File.Exists all raise the same
            // all-false state.
            if (!String.IsNullOrEmpty(this.licenseFileName))
            {
                try
                {
                    if (File.Exists(this.licenseFileName))
                    {
                        this.RaiseStateChanged(new SceneStateChangeEventArgs(false, true, false));
                    }
                    else
                    {
                        this.RaiseStateChanged(new SceneStateChangeEventArgs(false, false, false));
                    }
                }
                catch (Exception)
                {
                    this.RaiseStateChanged(new SceneStateChangeEventArgs(false, false, false));
                }
            }
            else
            {
                this.RaiseStateChanged(new SceneStateChangeEventArgs(false, false, false));
            }
            
        }

        /// <summary>
        /// The scene that follows is an ActivationResultScene whether or not installing works. Any
        /// exception from loading or installing is swallowed and recorded only as Failure, so the
        /// result scene shows its generic failure text with no error message.
        /// </summary>
        public override ActivationSceneBase GetNextScene()
        {
            try
            {
                ILicense license = Utility.GetLicenseFromFile(licenseFileName);
                Utility.InstallLicense(license);
                this.activationParameters.ActivationResultValue = ActivationResultValues.Success;
                return new ActivationResultScene(activationParameters);
            }
            catch (Exception) {
                this.activationParameters.ActivationResultValue = ActivationResultValues.Failure;
                    return new ActivationResultScene(activationParameters);
                }
        } 

        protected override void SceneControlChangedEventHandler(object sender, EventArgs e)
        {
            this.GetState();
        }

        public override void InitializeScene()
        {

            this.headerLbl.Text = String.Format(SceneResourceManager.GetString("EvalExtend_Header_Format"), 7);
            string productFriendlyName = SceneResourceManager.GetString("EvalExtend_ExtensionPortal_FriendlyName");
            this.step1LnkLbl.Text = String.Format(SceneResourceManager.GetString("EvalExtend_Directions_Step1_Format"), productFriendlyName);
            this.openFileDialog1.Filter = String.Format("{0} (*.lic)|*.lic|{1} (*.*)|*.*", Properties.Resources.LICMCODE_TM0_1, Properties.Resources.LICMCODE_TM0_2);
            // The link region covers only the friendly name inside the step 1 text. If the name is
            // not found, the designer's LinkArea(0, 0) stays, so no part of the text is clickable.
            int indexof = this.step1LnkLbl.Text.IndexOf(productFriendlyName);
            if (indexof != -1)
            {
                this.step1LnkLbl.LinkArea = new LinkArea(indexof, productFriendlyName.Length);
            }

            this.step2Lbl.Text = SceneResourceManager.GetString("EvalExtend_Directions_Step2");
            this.browseButton.Focus();

        }

        private void step1LnkLbl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The portal URL resource is formatted with the product name. A failure to launch it
            // is logged and not rethrown.
            string url = String.Format(SceneResourceManager.GetString("EvalExtend_ExtensionPortal_URL"), this.activationParameters.ProductName);
            if (!string.IsNullOrEmpty(url))
            {
                try
                {
                    System.Diagnostics.Process.Start(url);
                }
                catch (System.Exception ex)
                {
                    Logger.Log.Error("Unable to open portal URL in browser.", ex);
                }
            }
   
        }

        private void openFileDialog1_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Setting the textbox text usually raises TextChanged too, which stores the same path
            // and runs GetState again. The explicit call still covers the case where the text did
            // not change.
            this.licenseFileName = this.licenseFileTextbox.Text = openFileDialog1.FileName;
            this.GetState();
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            this.openFileDialog1.ShowDialog();
        }

        private void licenseFileTextbox_TextChanged(object sender, EventArgs e)
        {
            this.licenseFileName = this.licenseFileTextbox.Text;
            this.GetState();
        }


    }
}
