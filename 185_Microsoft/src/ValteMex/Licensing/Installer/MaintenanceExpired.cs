/*
 * Shows a modal window saying that maintenance has expired, with an HTML message and Activate and
 * Cancel buttons. The constructor first switches the thread UI culture to the one
 * CheckMaintenanceConfigurator suggests, so the layout and resource strings that follow load in
 * that language. The dialog result tells the caller what to do next: Retry after the activation
 * wizard has run, or Cancel when the user gives up. Links clicked in the message open outside the
 * form. The optional topmost flag lasts only until the window first appears.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ValteMex.Licensing.Installer.Properties;

namespace ValteMex.Licensing.Installer
{
    using ValteMex.Licensing.Framework;

    /// <summary>
    /// Displays message about expired maintenance
    /// </summary>
    public partial class MaintenanceExpired : Form
    {
        /// <summary>
        /// These fields are kept only to be passed to the activation wizard when Activate is
        /// clicked.
        /// </summary>
        private readonly string productName;
        private readonly ProductVersionData productVersion;
        private readonly int licenseVersion;
        private readonly DateTime productRtmDate;
        private readonly bool _bringWindowToFront;

        /// <summary>
        /// Creates instance of MaintenanceExpired
        /// </summary>
        /// <param name="productName">Name of the product, e.g. 'Orion NPM'</param>
        /// <param name="productVersion">Version of the product, e.g. '9.0.0'</param>
        /// <param name="productRtmDate">Release date of the product installed</param>
        /// <param name="bringWindowToFront">Bring window to front</param>
        [Obsolete("This constructor is obsolete. Use MaintenanceExpired(string productName, ProductVersionData productVersion, int licenseVersion, DateTime productRtmDate, bool bringWindowToFront) instead.")]
        public MaintenanceExpired(string productName, string productVersion, DateTime productRtmDate, bool bringWindowToFront)
            : this(
                productName,
                LicenseHelper.GetProductVersionFromProductVersionString(productVersion),
                LicenseHelper.GetLicenseVersionFromProductVersion(productVersion),
                productRtmDate,
                bringWindowToFront)
        {
        }

        /// <summary>
        /// Creates instance of MaintenanceExpired
        /// </summary>
        /// <param name="productName">Name of the product, e.g. 'Orion NPM'</param>
        /// <param name="productVersion">Version of the product</param>
        /// <param name="licenseVersion">License version of the product</param>
        /// <param name="productRtmDate">Release date of the product installed</param>
        /// <param name="bringWindowToFront">Bring window to front</param>
        public MaintenanceExpired(string productName, ProductVersionData productVersion, int licenseVersion, DateTime productRtmDate, bool bringWindowToFront)
        {
            // TopMost is set before the form is shown and cleared in MaintenanceExpired_Shown, so
            // the window opens above other windows without staying pinned there.
            if (bringWindowToFront)
            {
                TopMost = true;
            }

            try
            {
                // This must run before InitializeComponent and the Resources reads below, which
                // look up strings and the icon for the current UI culture; if it fails, the
                // caller's culture stays in place.
                Thread.CurrentThread.CurrentUICulture = CheckMaintenanceConfigurator.Instance.SuggestUILocale();
            }
            catch (Exception)
            {
                //Maintain original locale;
            }

            // The argument checks come after the culture change, so a null argument still leaves
            // the thread culture altered.
            if (productName == null)
            {
                throw new ArgumentNullException("productName");
            }
            if (productVersion == null)
            {
                throw new ArgumentNullException("productVersion");
            }

            this.productName = productName;
            this.productVersion = productVersion;
            this.licenseVersion = licenseVersion;
            this.productRtmDate = productRtmDate;
            _bringWindowToFront = bringWindowToFront;

            InitializeComponent();
            ChangeFont(this.Controls, Resources.Winforms_UI_Font);

            this.Text = string.Format(Resources.MAINTCHECK_VB1_1, productName, productVersion);
            this.activateBtn.Text = Resources.MAINTCHECK_VB1_2;
            this.cancelButton.Text = Resources.MAINTCHECK_VB1_3;

            try
            {
                StreamReader sr;

                // The HTML file name comes from the resource table and is joined to the assembly's
                // resource namespace. If that resource is missing, GetManifestResourceStream
                // returns null and the StreamReader constructor throws. The catch then shows an
                // error box, and the form still opens with an empty browser.
                sr = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Format("ValteMex.Licensing.Installer.Resources.{0}", Resources.MaintenanceHtmlTextFile)));
                string resultTemplate = sr.ReadToEnd();
                sr.Close();

                this.webBrowser1.DocumentText = resultTemplate;
                this.webBrowser1.Navigating +=
                    new WebBrowserNavigatingEventHandler(this.webBrowser1_Navigating);
            }
            catch (Exception)
            {
                //Something went wrong opening the html file
                MessageBox.Show(
                    Resources.MAINTCHECK_VB1_4,
                    Resources.MAINTCHECK_VB1_5, MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }


        private void cancelButton_Click(object sender, EventArgs e)
        {
            // RunChecks treats Cancel as expired maintenance and stops with that exit code.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        //Open all new links in the default web browser
        private void webBrowser1_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            try
            {
                if (e.Url != null)
                {
                    // Hands the address to the shell, which opens it with the default handler for
                    // its scheme.
                    System.Diagnostics.Process.Start(e.Url.ToString());
                }
            }
            catch(Exception)
            {
                //Something went wrong getting link
                MessageBox.Show(
                    Resources.MAINTCHECK_VB1_4,
                    Resources.MAINTCHECK_VB1_5, MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            // The navigation is cancelled whether or not the link could be launched, so the
            // embedded browser never leaves the message page.
            e.Cancel = true;
        }

        //Activate Button Handler
        private void activateBtn_Click(object sender, EventArgs e)
        {
            // The wizard's own result is not inspected. Returning Retry makes RunChecks run the
            // license check again, which is how a successful activation is noticed.
            var activationWizard = LicenseManager.GetActivationWizard(this.productName, this.productVersion, this.licenseVersion, this.productRtmDate);
            activationWizard.ShowDialog();
            this.DialogResult = DialogResult.Retry;
            this.Close();
        }

        //Apply the given font to all controls
        private void ChangeFont(Control.ControlCollection controlsCollection, string newFont)
        {
            if (controlsCollection != null)
            {
                foreach (Control ctrl in controlsCollection)
                {
                    // Builds a new Font with the given family and the control's current size and
                    // style, then recurses into child controls such as the panel's browser.
                    ctrl.Font = new Font(newFont, ctrl.Font.Size, ctrl.Font.Style);
                    ChangeFont(ctrl.Controls, newFont);
                }
            }
        }

        private void MaintenanceExpired_Shown(object sender, EventArgs e)
        {
            if (_bringWindowToFront)
            {
                // Clears only the TopMost set in the constructor, so other windows can cover this
                // one afterwards.
                TopMost = false;
            }
        }
    }
}
