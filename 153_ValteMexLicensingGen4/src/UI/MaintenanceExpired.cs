/*
 * Shows a fixed-size dialog saying product maintenance has expired, rendering an HTML resource in
 * an embedded browser with the product name and version filled in. Links clicked in that page open
 * outside the form. The activate button runs the shared activation prompt against the license
 * while its version details temporarily carry the new product's version and release date, then
 * closes with OK or Retry. Cancel closes with Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Properties;
using ValteMex.Licensing.Gen4.Utils;

namespace ValteMex.Licensing.Gen4.UI
{
	internal class MaintenanceExpired : Form
	{
		private readonly ILicenseDetail _license;
		private readonly ILicenseServices licServices;
		private readonly Version productVersion;
		private readonly DateTime productRtmDate;
		private readonly bool _topMost;

		private IContainer components;
		private Button cancelButton;
		private Button activateBtn;
		private Panel panel1;
		private WebBrowser webBrowser1;

		/// <summary>
		/// Builds the license for the named product and license version from a freshly created
		/// inventory service. The convenience constructor uses it and passes null services, so the
		/// main constructor creates its own.
		/// </summary>
		private static ILicenseDetail GetReferenceLicense(string productName, int licenseVersion)
		{
			if (productName == null) throw new ArgumentNullException(nameof(productName));

			return new LicenseServiceSource()
				.Services()
				.GetService<ILicenseInventory>()
				.Initialize(productName, licenseVersion, null);
		}

		public MaintenanceExpired(string productName, int licenseVersion, Version productVersion, DateTime productRtmDate, bool topMost) : this(null, GetReferenceLicense(productName, licenseVersion), productVersion, productRtmDate, topMost)
		{
		}


		public MaintenanceExpired(ILicenseServices services, ILicenseDetail license, Version productVersion, DateTime productRtmDate, bool topMost)
		{
			if (productVersion == null) throw new ArgumentNullException(nameof(productVersion));

			licServices = services ?? new LicenseServiceSource().Services();
			_license = license ?? throw new ArgumentNullException(nameof(license));
			TopMost = topMost;
			this.productVersion = productVersion;
			this.productRtmDate = productRtmDate;
			// Kept so the Shown handler can clear TopMost after first display: the dialog opens
			// above other windows without staying pinned there.
			_topMost = topMost;
			InitializeComponent();
			ChangeFont(Controls, Resources.Winforms_UI_Font);
			// Prefers the base product name stored on the license, falling back to the license's
			// own product name.
			string productName = _license.GetString(WellKnownStrings.BaseProductNameKey) ?? _license.ProductName;

			Text = string.Format(Resources.MAINTCHECK_VB1_1, productName);
			try
			{
				var html = Resources.MaintenanceExpiredHtml;
				Func<string, string> resolve = t =>
				{
					switch (t)
					{
						case "${product}":
							return productName;
						case "${version}":
							return productVersion.ToString();
						default:
							return t;
					}
				};
				// Replaces every ${...} token made of letters, digits and underscores. Known
				// tokens map to the name or version and others are kept verbatim, e.g. ${product}
				// becomes the product name while ${year} stays as written.
				html = System.Text.RegularExpressions.Regex.Replace(html, "[$][{][_a-zA-Z0-9]+[}]", m =>
				{
					var x = m.Captures[0].Value;
					return resolve(x) ?? x;
				});

				webBrowser1.DocumentText = html;
				webBrowser1.Navigating += webBrowser1_Navigating;
			}
			catch (Exception)
			{
				MessageBox.Show(Resources.MAINTCHECK_VB1_4, Resources.MAINTCHECK_VB1_5, MessageBoxButtons.OK,
					MessageBoxIcon.Hand);
			}
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void webBrowser1_Navigating(object sender, WebBrowserNavigatingEventArgs e)
		{
			try
			{
				if (e.Url != null)
				{
					// Hands the clicked URL to the shell. The navigation is cancelled below in
					// every case, so the embedded page stays unchanged even when launching fails.
					System.Diagnostics.Process.Start(e.Url.ToString());
				}
			}
			catch (Exception)
			{
				MessageBox.Show(Resources.MAINTCHECK_VB1_4, Resources.MAINTCHECK_VB1_5, MessageBoxButtons.OK,
					MessageBoxIcon.Hand);
			}
			e.Cancel = true;
		}

		private void activateBtn_Click(object sender, EventArgs e)
		{
			var wf = licServices.GetService<IWinformsUserInterface>();
			var productVersionDetails = licServices.GetService<ILicenseInventory>().ManageProductVersionDetails(_license);
			var oldversion = productVersionDetails.Version;
			var oldRtm = productVersionDetails.Rtm;
			// The finally block restores the original version and release date even if the prompt
			// throws, so the temporary values never outlive this call.
			try
			{
				productVersionDetails.Version = this.productVersion; // Trick the IWinformsUserInterface to think the license uses the new version number
				productVersionDetails.Rtm = this.productRtmDate;
				if (wf.ShowActivationPrompt(_license))
				{
					DialogResult = DialogResult.OK;
				}
				else
				{
					DialogResult = DialogResult.Retry;
				}
			}
			finally
			{
				productVersionDetails.Version = oldversion;
				productVersionDetails.Rtm = oldRtm;
			}
			Close();
		}

		private void ChangeFont(Control.ControlCollection controlsCollection, string newFont)
		{

			if (controlsCollection == null)
				return;
			foreach (Control currentControl in controlsCollection)
			{
				// Recreates each control's font with the new family but its current size and
				// style, then recurses into the control's children.
				currentControl.Font = new System.Drawing.Font(newFont, currentControl.Font.Size, currentControl.Font.Style);
				ChangeFont(currentControl.Controls, newFont);
			}
		}

		private void MaintenanceExpired_Shown(object sender, EventArgs e)
		{
			if (_topMost)
				TopMost = false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.cancelButton = new Button();
			this.activateBtn = new Button();
			this.panel1 = new Panel();
			this.webBrowser1 = new WebBrowser();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.cancelButton.Location = new Point(757, 372);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new Size(95, 25);
			this.cancelButton.TabIndex = 2;
			this.cancelButton.Text = Resources.MAINTCHECK_VB1_3;
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
			// 
			// activateBtn
			// 
			this.activateBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.activateBtn.Location = new Point(587, 372);
			this.activateBtn.Name = "activateBtn";
			this.activateBtn.Size = new Size(164, 25);
			this.activateBtn.TabIndex = 1;
			this.activateBtn.Text = Resources.BtnTextEnterActivationKey;
			this.activateBtn.UseVisualStyleBackColor = true;
			this.activateBtn.Click += new EventHandler(this.activateBtn_Click);
			// 
			// panel1
			// 
			this.panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.panel1.Controls.Add(this.webBrowser1);
			this.panel1.Location = new Point(3, 3);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(859, 347);
			this.panel1.TabIndex = 3;
			// 
			// webBrowser1
			// 
			this.webBrowser1.Dock = DockStyle.Fill;
			this.webBrowser1.IsWebBrowserContextMenuEnabled = false;
			this.webBrowser1.Location = new Point(0, 0);
			this.webBrowser1.MinimumSize = new Size(20, 20);
			this.webBrowser1.Name = "webBrowser1";
			this.webBrowser1.Size = new Size(859, 347);
			this.webBrowser1.TabIndex = 3;
			this.webBrowser1.WebBrowserShortcutsEnabled = false;
			// 
			// MaintenanceExpired
			// 
			this.AutoScaleMode = AutoScaleMode.None;
			this.ClientSize = new Size(864, 409);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.activateBtn);
			this.Controls.Add(this.cancelButton);
			this.DoubleBuffered = true;
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.Icon = Resources.ValteMexIcon;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MaintenanceExpired";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "ValteMex Maintenance Check";
			this.Shown += new EventHandler(this.MaintenanceExpired_Shown);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
