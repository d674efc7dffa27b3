/*
 * A dialog that asks for the user's contact details for a license and keeps Continue enabled only
 * while those details pass validation. On Continue it stores them and, for non-evaluation
 * licenses, waits for an online send before closing. Contact info already held by the
 * online-management service pre-fills the fields. Mouse handlers let the user drag the form by its
 * client area, and WasSuccessful tells the caller whether Continue completed.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.UI.Properties;

namespace ValteMex.Licensing.Gen4.UI
{
    internal partial class UserRegistrationForm : Form
    {
        private readonly ILicenseServices _licServices;
        private readonly ILicenseDetail _license;
        private readonly string _productDisplayName;

        private bool _isMouseDown;
        private int _xLast;
        private int _yLast;
        /// <summary>
        /// Set only at the end of continueButton_Click, so Cancel leaves it false.
        /// </summary>
        private bool _success;

        public UserRegistrationForm(ILicenseServices services, ILicenseDetail license)
        {
            if (license == null) throw new ArgumentNullException("license");

            // A null services argument falls back to a new LicenseServiceSource.
            // InitializeComponent must run before SetupControls, because SetupControls writes to
            // the designer controls.
            _licServices = services ?? new LicenseServiceSource().Services();
            InitializeComponent();

            this._license = license;
            _productDisplayName = _license.DisplayName;

            SetupControls();
        }

        public bool WasSuccessful
        {
            get { return _success; }
        }

        private void SetupControls()
        {
            pleaseWaitLabel.Text = Resources.LICFCODE_RGWZ_03;
            pleaseWaitLabel.Visible = false;

            provideEmailLabel.Text = Resources.LICFCODE_RGWZ_04;
            waitImageBox.Visible = false;

            // The {0} slot in the caption format receives two line breaks followed by the product
            // display name.
            captionLabel.Text = string.Format(Resources.LICFCODE_RGWZ_05, Environment.NewLine + Environment.NewLine + _productDisplayName);
            privacyLinkLabel.Text = Resources.PrivacyStatement;
            continueButton.Text = Resources.LICFCODE_RGWZ_01;
            cancelButton.Text = Resources.LICFCODE_RGWZ_02;

            userDetailsControl.Initialize(Resources.ResourceManager);
            // Pre-fills from stored contact info, or with an empty record when none is stored.
            userDetailsControl.Data = _licServices.GetService<IOnlineManagement>().ContactInfo ?? new UserDetailsData();
        }

        private void ValidateControls()
        {
            // All four checks must pass. The result drives only Continue's Enabled state, which
            // Load and every DataChanged event refresh.
            bool valid = true;

            if (!userDetailsControl.IsEmailValid) valid = false;
            if (!userDetailsControl.IsFirstNameValid) valid = false;
            if (!userDetailsControl.IsLastNameValid) valid = false;
            if (!userDetailsControl.IsPhoneNumberValid) valid = false;

            continueButton.Enabled = valid;
        }

        private void ShowLimitationForm_MouseMove(object sender, MouseEventArgs e)
        {
            if (_isMouseDown)
            {
                // The offsets are client coordinates measured from the grab point. Because the
                // form moves with the cursor, _xLast and _yLast need no update. Grabbing at
                // (10,10) and moving to (15,12) shifts the form 5 right and 2 down.
                var top = Top + (e.Y - _yLast);
                var left = Left + (e.X - _xLast);
                Location = new Point(left, top);
            }
        }

        private void UserRegistrationForm_MouseUp(object sender, MouseEventArgs e)
        {
            _isMouseDown = false;
        }

        private void UserRegistrationForm_MouseDown(object sender, MouseEventArgs e)
        {
            _isMouseDown = true;
            _xLast = e.X;
            _yLast = e.Y;
        }

        private void privacyLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            privacyLinkLabel.LinkVisited = true;
            Process.Start(Resources.PrivacyStatementURL);
        }

        private void continueButton_Click(object sender, EventArgs e)
        {
            // Validates again and returns if any field fails, so nothing is stored from invalid
            // input.
            ValidateControls();
            if (!continueButton.Enabled) return;

            // Stored for every license type, including Evaluation, which skips the online send.
            _licServices.GetService<IOnlineManagement>().ContactInfo = userDetailsControl.Data;

            waitImageBox.Visible = true;
            pleaseWaitLabel.Visible = true;

            if (_license.LicenseType != LicenseType.Evaluation)
            {
                var done = false;
                // ContinueWith sets done on any completion of the send task, faulted or cancelled
                // included. The loop therefore ends whatever the outcome, and _success is still
                // set afterwards.
                _licServices.GetService<IOnlineManagement>().SendContactInfo(_license).ContinueWith((t) => done = true);

                // Polls every 50 ms and pumps messages with DoEvents, so the form keeps
                // repainting, including the wait animation, while it waits.
                while (!done)
                {
                    System.Threading.Thread.Sleep(50);
                    Application.DoEvents();
                }
            }

            _success = true;
            DialogResult = DialogResult.OK;
            // The form is hidden and closed before the confirmation box appears, and that box
            // still names this form as its owner.
            Visible = false;
            Close();

            MessageBox.Show(this, Resources.LICFCODE_RGWZ_06, 
                string.Format(Resources.Splash_Title_Format, _productDisplayName), 
                MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void userDetailsControl_DataChanged(object sender, EventArgs e)
        {
            ValidateControls();
        }

        private void UserRegistrationForm_Load(object sender, EventArgs e)
        {
            ValidateControls();
        }
    }
}
