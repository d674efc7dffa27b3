/*
 * Shows a dialog that collects a user's contact details for an evaluation license, stores them in
 * the registry and passes them to the license manager's asynchronous save. The constructor
 * resolves the license group and machine id before any handler runs, and SetupControls fills the
 * text from resources and prefills the details from the registry. ValidateControls enables
 * Continue only while the email is valid, and it runs on load, on each data change and again on
 * click. The click handler starts the save and pumps messages until SaveContactDetailsCallback
 * sets a shared flag, then records the save time and closes with OK.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using ValteMex.Licensing.Framework.Diagnostic;
using ValteMex.Licensing.Framework.Properties;
using ValteMex.Licensing.Framework.Store;

namespace ValteMex.Licensing.Framework.UI
{
    public partial class UserRegistrationForm : Form
    {
        readonly LicenseManager _licman;
        readonly String _activationKey;
        readonly String _machineId;
	    readonly string _productDisplayName;
        /// <summary>
        /// Set from the async callback and polled by continueButton_Click; it is never reset here.
        /// </summary>
        bool _gotResponse;
        bool _isMouseDown;
        /// <summary>
        /// Cursor position, in form coordinates, captured on mouse down and used as the drag
        /// origin.
        /// </summary>
        int _xLast;
        int _yLast;
		/// <summary>
		/// Becomes true only after the whole Continue path completes, and is exposed through
		/// WasSuccessful.
		/// </summary>
		bool _success;

        public UserRegistrationForm(string productName, int licenseVersion)
        {
            InitializeComponent();

            try
            {
                // This must be assigned before GetLicense, which reads _licman.
                _licman = LicenseManager.GetInstanceInternal();
                IProductLicense productLic = GetLicense(productName, licenseVersion);
                _activationKey = productLic.ActivationKey;
				_productDisplayName = productLic.DisplayName;
                // The machine id is the store's serial number bytes for this product and version,
                // Base64-encoded for sending with the contact details.
                _machineId = Convert.ToBase64String(_licman.licenseStore.GetOrCreateSerialNumber(productLic.ProductName, licenseVersion, false));

                SetupControls();
            }
            catch (ProductLicenseNotFoundException)
            {
                Logger.Log.DebugFormat("Unable to get license from local store for product = '{0}', license version = {1}", productName, licenseVersion);
                // Both not-found cases are logged and rethrown, so the caller gets no form
                // instance.
                throw;
            }
            catch (LicenseContainerNotFoundException)
            {
                Logger.Log.DebugFormat("Unable to get serial number for license {0} version {1}.", productName, licenseVersion);
                throw;
            }
        }

		public bool WasSuccessful
		{
			get { return _success; }
		}

        void SetupControls()
        {
            pleaseWaitLabel.Text = Resources.LICFCODE_RGWZ_03;
            pleaseWaitLabel.Visible = false;

            provideEmailLabel.Text = Resources.LICFCODE_RGWZ_04;

            waitImageBox.Visible = false;

            // The product name goes into the caption's format argument after a blank line.
            captionLabel.Text = string.Format(Resources.LICFCODE_RGWZ_05, Environment.NewLine + Environment.NewLine + _productDisplayName);

            privacyLinkLabel.Text = Resources.PrivacyStatement;
            continueButton.Text = Resources.LICFCODE_RGWZ_01;
            cancelButton.Text = Resources.LICFCODE_RGWZ_02;

            //set the initial contact info from the local reg info from registry
            userDetailsControl.Initialize(Resources.ResourceManager);
            userDetailsControl.Data = RegistryUtil.GetLocalRegistrationContactInfo();
        }

        IProductLicense GetLicense(string productName, int licenseVersion)
        {
            // Only evaluation licenses are considered, and an empty pool throws before any
            // grouping.
            IProductLicense[] licensePool = _licman.GetLicenses(productName, licenseVersion, LicenseType.Evaluation);
            if (licensePool.Length == 0)
            {
                throw new ProductLicenseNotFoundException(productName, licenseVersion, ErrorCode.LicenseNotFound);
            }
            
            var licenseGroup = new ProductLicenseGroup();

            String activationKey = null;
            // Groups the licenses that share the first license's activation key. For a pool with
            // keys A, B, A, the group holds the first and third licenses.
            foreach (IProductLicense license in licensePool)
            {
                if (activationKey == null)
                    activationKey = license.ActivationKey;

                if (license.ActivationKey == activationKey)
                    licenseGroup.Add(license);
            }

            return licenseGroup;
        }

        void ValidateControls()
        {
            bool isValid = true;

            if (!userDetailsControl.IsEmailValid)
                isValid = false;

            continueButton.Enabled = isValid;
        }

        void ShowLimitationForm_MouseMove(object sender, MouseEventArgs e)
        {
            if (_isMouseDown)
            {
                // This moves the form by the cursor's offset from the press point. A press at
                // (10,20) followed by a move to (15,18) shifts the form 5 right and 2 up.
                int intY = Top + (e.Y - _yLast);
                int intX = Left + (e.X - _xLast);
                Location = new Point(intX, intY);
            }
        }

        void UserRegistrationForm_MouseUp(object sender, MouseEventArgs e)
        {
            _isMouseDown = false;
        }

        void UserRegistrationForm_MouseDown(object sender, MouseEventArgs e)
        {
            _isMouseDown = true;
            _xLast = e.X;
            _yLast = e.Y;
        }


        void privacyLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            privacyLinkLabel.LinkVisited = true;
            Process.Start(Resources.PrivacyStatementURL);
        }

        void continueButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Validation is repeated here so an invalid email stops the click before anything
                // is saved.
                ValidateControls();
                if (!continueButton.Enabled)
                    return;

                RegistryUtil.SaveLocalRegistrationContactInfo(userDetailsControl.Data);

				// Trim removes the joining space when one name part is empty, so "" and "Smith"
				// give "Smith".
				string fullName = string.Format("{0} {1}", userDetailsControl.Data.FirstName, userDetailsControl.Data.LastName).Trim();
                waitImageBox.Visible = true;
                pleaseWaitLabel.Visible = true;

                if (_activationKey != "0000-0000-0000-0000-0000-0000-0000-0000")
                {
                    IAsyncResult asyncResult = _licman.BeginSaveRegistrationContactInfo(
                        _activationKey,
                        _machineId,
                        fullName,
                        userDetailsControl.Data.Email,
                        userDetailsControl.Data.Phone,
                        SaveContactDetailsCallback);
                    // Polls every 50 ms and calls DoEvents so the dialog keeps painting and
                    // animating while it waits for the callback.
                    while (!_gotResponse)
                    {
						Thread.Sleep(50);
						Application.DoEvents();
                    }
                    _licman.EndSaveRegistrationContactInfo(asyncResult);
                }

                // The save time is stored in UTC and is recorded even when the online call is
                // skipped.
                RegistryUtil.SetRegistrationContactInfoLastSaveDate(DateTime.UtcNow);
				_success = true;
                DialogResult = DialogResult.OK;
                Visible = false;
                Close();
                // The form is hidden and closed before the confirmation, which still uses it as
                // owner.
                MessageBox.Show(this, Resources.LICFCODE_RGWZ_06, string.Format(Resources.Splash_Title_Format, _productDisplayName),
                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (OnlineLicenseOperationFailedException)
            {
                throw;
            }
            catch (Exception)
            {
                throw;
            }
        }
        void SaveContactDetailsCallback(IAsyncResult asyncResult)
        {
            _gotResponse = true;
        }
        void userDetailsControl_DataChanged(object sender, EventArgs e)
        {
            ValidateControls();
        }

        void UserRegistrationForm_Load(object sender, EventArgs e)
        {
            ValidateControls();
        }
    }
}
