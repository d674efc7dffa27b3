/*
 * Collects a new password and returns it through ResultPassword, setting DialogResult to OK so a
 * modal ShowDialog call can end. In the change scenario it first checks an old password. The
 * constructor sets the localized texts and then picks a scenario, which sets IsChangePassword and
 * the controls that are shown. Save checks the old password, then the new one, and stops at the
 * first failure, showing its message in errorLbl. On Load, the panel and form heights are worked
 * out from the controls that are visible.
 */
using System;
using System.Windows.Forms;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Data;
using ValteMex.Orion.Core.SharedCredentials.Credentials;

namespace ValteMex.NTM.Client
{
    public partial class MapPasswordPrompt : Form
    {
        public enum FormScenerios { SetDefaultPassword, ChangeDefaultPassword, SetMapPassword, };
        public string ResultPassword { get; private set; }
        public bool IsChangePassword { get; set; }
        public string MapPath { get; set; }

        private void SetDefaultPasswordScenario()
        {
            // The chained assignment sets the old-password box, then its label, then
            // IsChangePassword all to false.
            IsChangePassword = oldPwdLbl.Visible = oldPwdTBox.Visible = false;
            descriptionLbl.Text = Resources.LSGUICODE_LK0_2;
            MapPath = String.Empty;
        }

        private void ChangeDefaultPasswordScenario()
        {
            IsChangePassword = oldPwdLbl.Visible = oldPwdTBox.Visible = true;
            descriptionLbl.Text = Resources.LSGUICODE_LK0_2;
        }

        private void ExportMapScenario()
        {
            IsChangePassword = oldPwdLbl.Visible = oldPwdTBox.Visible = false;
            descriptionLbl.Text = Resources.LSGUICODE_VB0_56;

            // Only the map export scenario hides the header link panel.
            panel1.Visible = false;
        }

        public MapPasswordPrompt(FormScenerios scenario, string path)            
        {            
            InitializeComponent();

            // The link area is rebuilt after Text is set, so that the one link covers the full
            // length of the localized text.
            headerLink.Links.Clear();            
            headerLink.Text = Resources.LSGUICODE_LK0_4;
            headerLink.Links.Add(0, headerLink.Text.Length);
            
            newPasswordLbl.Text = Resources.LSGUICODE_LK0_0;
            pwdConfirmLbl.Text = Resources.LSGUICODE_LK0_1;                        
            Text = Resources.LSGUICODE_LK0_3;
            errorLbl.Text = string.Empty;
            ResultPassword = String.Empty;
            MapPath = path;

            // This runs after MapPath is assigned, so the SetDefaultPassword branch replaces the
            // given path with an empty string.
            switch (scenario)
            {
                case FormScenerios.SetDefaultPassword: SetDefaultPasswordScenario(); break;
                case FormScenerios.ChangeDefaultPassword: ChangeDefaultPasswordScenario(); break;
                case FormScenerios.SetMapPassword: ExportMapScenario(); break;                
            }                    
                                    
        }
      
        private void CloseBtnClick(object sender, EventArgs e)
        {
            // Cancel leaves ResultPassword at the empty string that the constructor set.
            DialogResult = DialogResult.Cancel;            
        }

        private void SaveBtnClick(object sender, EventArgs e)
        {
            // Validation stops at the first failure, so only one error message shows at a time.
            if (!ValidateOldPassword())
            {
                errorLbl.Text = Resources.LSGUICODE_VB0_53;
                return;
            }

            string errorMessage;
            if (!ValidateNewPassword(out errorMessage))
            {
                errorLbl.Text = errorMessage;
                return;
            }

            errorLbl.Text = String.Empty;
            ResultPassword = newPasswordTBox.Text;
            DialogResult = DialogResult.OK;
        }

        private bool ValidateNewPassword(out string message)
        {
            var password = newPasswordTBox.Text;
            
            // The length check comes before the trim check, so five spaces get the length message,
            // while six spaces pass it and fail the spaces-only check.
            if (password.Length < 6)
            {                
                message = Resources.LSGUICODE_VB0_58;
                return false;
            }
            if (password.Trim().Length == 0)
            {
                message = "Password can't contain only spaces!";
                return false;
            }
            // The confirmation is checked last, with an exact, case-sensitive comparison.
            if (password != pwdConfirmTBox.Text)
            {                
                message = Resources.LSGUICODE_VB0_59;
                return false;
            }            
                        
            message = string.Empty;
            return true;
        }

        private bool ValidateOldPassword()
        {
            // When IsChangePassword is false, there is no old password to check, so this passes.
            if (IsChangePassword)
            {
                // A map file's password is checked by SQLiteConnectionProvider; the default
                // credential is compared with the cached password.
                if (MapPath != CredentialsCache.DefaultCredName)
                {
                    return SQLiteConnectionProvider.ValidatePassword(MapPath, oldPwdTBox.Text);
                }
                else
                {
                    return CredentialsCache.Instance.GetMapPassword(MapPath) == oldPwdTBox.Text;
                }
            }               
            return true;
        }

        private void NewPasswordTBoxTextChanged(object sender, EventArgs e)
        {
            // This fires on each keystroke and clears any earlier save error; the 32-character
            // warning does not block saving.
            errorLbl.Text = newPasswordTBox.Text.Length >= 32 ? Resources.LSGUICODE_VB0_60 : String.Empty;
        }

        private void HeaderLinkLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OfflineHelpViewer.Show("mapencryption");
        }

        private void MapPasswordPrompt_Load(object sender, EventArgs e)
        {
            // The height starts at the label's top margin and adds each visible control plus 6
            // pixels. For example, a Top of 9 and three visible controls of height 20 give 9 + 3 ×
            // 26 = 87.
            var controlsHeight = descriptionLbl.Top;

            foreach (Control c in flowLayoutPanel.Controls)
            {
                if (c.Visible) controlsHeight += c.Height + 6;
            }
            
            flowLayoutPanel.Height = controlsHeight;

            // The extra 26 pixels are added on top of the layout panel and the button panel.
            Height = flowLayoutPanel.Height + panel2.Height + 26;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
