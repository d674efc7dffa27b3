/*
 * Offline license activation, shown as one scene of an activation wizard. The user copies an
 * offline key for the product to the clipboard, gets a license file on another computer, and picks
 * that file here. GetState runs whenever the path box changes or a file is chosen, and reports a
 * scene state whose second flag is true only when the path names an existing file. GetNextScene
 * reads the file, hands its text to the offline management service, and writes Success and an
 * error message into the shared activationParameters. It then returns a result scene whether
 * loading worked or failed.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.UI.Properties;
using ValteMex.Licensing.Gen4.Utils;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.UI.ActivationWizardScenes
{
	internal class ActivationOffline : ActivationSceneBase
	{
		private static readonly Log _log = new Log();
		/// <summary>
		/// Holds the services passed to the constructor, or a default set when none were given. The
		/// base class still receives the original argument, which may be null.
		/// </summary>
		private readonly ILicenseServices licServices;

		private IContainer components;
		private OpenFileDialog openFileDialog1;
		private Label step3Label;
		private TableLayoutPanel pnlContent;
		private TableLayoutPanel pnlCopyUnique;
		private Label step1Label;
		private Button copyActDataBtn;
		private FlowLayoutPanel flowLayoutPanel1;
		private Label labelCaption;
		private Label labelSubCaption;
		private TextBox licenseFileTextbox;
		private Button browseButton;
		private Label step2Label;
		private TableLayoutPanel pnlParams;
		private Label label1;
		private LinkLabel step4sub1Label;
		private Label label2;
		private Label label3;
		private Label step4sub3Label;
		private Label step4sub2Label;
		private Label step5label;
		private Label licenseFileLocationLbl;
		private Label headerLabel;
		private Label labelStep5;
		private Label labelStep1;
		private Label label4Step;
		private Label labelStep2;
		private Label labelStep4;
		private Label labelStep3;
		private Label labelValidator;

		/// <summary>
		/// Passes null services, so the constructor falls back to the default service source.
		/// </summary>
		public ActivationOffline(ActivationParameters activationParameters) : this(null, activationParameters) { }

		private string messageLicenseHasBeenAlreadyActivated = "";

		public ActivationOffline(ILicenseServices services, ActivationParameters activationParameters)
			: base(services, activationParameters)
		{
			licServices = services ?? new LicenseServiceSource().Services();

			// These checks run after the base constructor, so a bad product name or a license
			// version of zero throws before any control is created.
			if (string.IsNullOrEmpty(this.activationParameters.ProductName))
			{
				throw new ArgumentNullException("activationParameters.ProductName");
			}

			if (this.activationParameters.LicenseVersion == 0)
			{
				throw new ArgumentOutOfRangeException("activationParameters.LicenseVersion");
			}

			// Must come before UpdateTexts, because UpdateTexts writes to controls that only exist
			// once this has run.
			InitializeComponent();
			UpdateTexts();
		}

		private void UpdateTexts()
		{
			step4sub1Label.Text = Resources.LICFCODE_AK0_15;
			step1Label.Text = Resources.LICFCODE_AK0_16;
			copyActDataBtn.Text = Resources.ActivationOffline_MachineIDBtn_Label;
			step2Label.Text = Resources.ActivationOffline_Directions_Step2;
			browseButton.Text = Resources.LICFCODE_AK0_17;
			licenseFileLocationLbl.Text = Resources.LICFCODE_AK0_18;
			step3Label.Text = Resources.ActivationOffline_Directions_Step3;
			step4sub2Label.Text = Resources.LICFCODE_AK0_19;
			labelCaption.Text = Resources.ActivationOffline_Caption;
			labelSubCaption.Text = Resources.ActivationOffline_SubCaption;
			label4Step.Text = Resources.ActivationOffline_Directions_Step4;
			label1.Text = Resources.LICFCODE_AK0_20;
			label2.Text = Resources.LICFCODE_AK0_26;
			label3.Text = Resources.LICFCODE_AK0_27;
			step4sub3Label.Text = Resources.ActivationOffline_Directions_Step4_Substep3;
			step5label.Text = Resources.ActivationOffline_Directions_Step5;
			// Replaces the designer filter with localized names, keeping two entries: *.lic files
			// and all files.
			openFileDialog1.Filter = string.Format("{0} (*.lic)|*.lic|{1} (*.*)|*.*", Resources.LICMCODE_TM0_1, Resources.LICMCODE_TM0_2);
			messageLicenseHasBeenAlreadyActivated = Resources.OfflineActivationLicenseFileHasBeenUsedBefore;
		}

		/// <summary>
		/// Leaves res false for an empty path or a path to a missing file. For example, typing a
		/// path to a file that exists turns the second flag true. Each call also clears the red
		/// validator label.
		/// </summary>
		public override void GetState()
		{
			var res = false;
			labelValidator.Text = "";
			if (string.IsNullOrEmpty(licenseFileTextbox.Text))
			{
				res = false;
			}
			else if (System.IO.File.Exists(licenseFileTextbox.Text))
			{
				res = true;
			}

			if (res)
			{
				RaiseStateChanged(new SceneStateChangeEventArgs(true, true, false));
			}
			else
			{
				RaiseStateChanged(new SceneStateChangeEventArgs(true, false, false));
			}
		}

		public override ActivationSceneBase GetNextScene()
		{
			try
			{
				string lic;
				using (var reader = File.OpenText(licenseFileTextbox.Text))
				{
					lic = reader.ReadToEnd();
				}

				// Takes the first load result whose status is neither GUIDchanged nor
				// LicenseHasBeenAlreadyActivated. Null therefore means every result had one of
				// those two statuses, or that there were no results, and both count as success.
				// Otherwise the status name becomes the error message.
				var loadResult = licServices
					.GetService<IOfflineManagement>()
					.LoadContent(lic)
					.FirstOrDefault(x => x.Status != LoadLicenseResult.State.GUIDchanged &&
						 x.Status != LoadLicenseResult.State.LicenseHasBeenAlreadyActivated);

				if (loadResult == null)
				{
					activationParameters.Success = true;
					activationParameters.ActivationResultErrorMessage = null;
				}
				else
				{
					activationParameters.Success = false;
					activationParameters.ActivationResultErrorMessage = loadResult.Status.ToString();
				}
			}
			catch (Exception ex)
			{
				// Covers an unreadable or vanished file and load failures alike. The exception is
				// turned into an error type for the result scene, and its description is logged.
				var errorType = ExceptionHelper.ExplainLicenseInstallationException(ex, out string errorDescription, false);
				_log.Error(errorDescription, ex);
				activationParameters.Success = false;
				activationParameters.ActivationResultErrorMessage = errorType;
			}
			// The result scene gets the base Services, not licServices.
			return new ActivationResultScene(Services, activationParameters);
		}

		public override void InitializeScene()
		{
			labelCaption.Text = SceneResourceManager.GetString("ActivationOffline_Caption");
			labelSubCaption.Text = SceneResourceManager.GetString("ActivationOffline_SubCaption");
			headerLabel.Text = SceneResourceManager.GetString("ActivationOffline_Header");
			step1Label.Text = SceneResourceManager.GetString("ActivationOffline_Directions_Step1");
			step2Label.Text = SceneResourceManager.GetString("ActivationOffline_Directions_Step2");
			step3Label.Text = SceneResourceManager.GetString("ActivationOffline_Directions_Step3");
			label4Step.Text = SceneResourceManager.GetString("ActivationOffline_Directions_Step4");
			var url = Resources.ActivationOffline_ActivationURL;
			step4sub1Label.Text = string.Format(Resources.ActivationOffline_Directions_Step4_Substep1_format, url);
			// Makes only the URL inside the formatted sentence clickable, found
			// case-insensitively. For example, with the URL at index 10, the link area becomes
			// (10, URL length). If the URL is not found, the earlier link area is kept.
			var linkIndex = step4sub1Label.Text.IndexOf(url, StringComparison.OrdinalIgnoreCase);
			if (linkIndex != -1)
			{
				step4sub1Label.LinkArea = new LinkArea(linkIndex, url.Length);
			}

			step4sub2Label.Text = SceneResourceManager.GetString("ActivationOffline_Directions_Step4_Substep2");
			step4sub3Label.Text = SceneResourceManager.GetString("ActivationOffline_Directions_Step4_Substep3");
			step5label.Text = SceneResourceManager.GetString("ActivationOffline_Directions_Step5");
			copyActDataBtn.Text = Resources.ActivationOffline_MachineIDBtn_Label;
			browseButton.Focus();
		}

		protected override void SceneControlChangedEventHandler(object sender, EventArgs e)
		{
			GetState();
		}

		private void copyActDataBtn_Click(object sender, EventArgs e)
		{
			try
			{
				var p = activationParameters;
				// Any failure, either building the key or writing to the clipboard, shows the
				// warning box instead of the confirmation.
				Clipboard.SetText(licServices.GetOfflineKey(p.ProductName, p.LicenseVersion, p.ProductVersion, p.ProductRtmDate));
				MessageBox.Show(Resources.LICFCODE_AK0_23,
					Resources.LICFCODE_AK0_22, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			catch
			{
				MessageBox.Show(Resources.LICFCODE_AK0_25,
					Resources.LICFCODE_AK0_24, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private void browseButton_Click(object sender, EventArgs e)
		{
			// The dialog result is ignored; a chosen path arrives only through the FileOk handler.
			openFileDialog1.ShowDialog();
		}

		private void openFileDialog1_FileOk(object sender, CancelEventArgs e)
		{
			// Setting Text also raises TextChanged, which calls GetState, so state is reported
			// twice after a pick.
			licenseFileTextbox.Text = openFileDialog1.FileName;
			GetState();
		}

		private void step3Label_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The opened URL comes from SceneResourceManager, while the link text is built from
			// Resources. A failure to start the browser is only logged, and the user sees nothing.
			var url = SceneResourceManager.GetString("ActivationOffline_ActivationURL");
			try
			{
				if (url != null)
				{
					Process.Start(url);
				}
			}
			catch (Exception ex)
			{
				_log.Error("Unable to open portal URL in browser.", ex);
			}
		}

		private void licenseFileTextbox_TextChanged(object sender, EventArgs e)
		{
			GetState();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds and wires the controls while layout is suspended. pnlContent is a 3-column grid:
		/// 19 px for step numbers, 264 px for text and the path box, and 107 px for the Browse
		/// button. It has 12 rows, with the validator label in row 10.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(ActivationOffline));
			openFileDialog1 = new OpenFileDialog();
			step3Label = new Label();
			labelStep3 = new Label();
			labelStep4 = new Label();
			labelStep2 = new Label();
			label4Step = new Label();
			labelStep1 = new Label();
			labelStep5 = new Label();
			headerLabel = new Label();
			licenseFileLocationLbl = new Label();
			step5label = new Label();
			pnlParams = new TableLayoutPanel();
			step4sub2Label = new Label();
			step4sub3Label = new Label();
			label3 = new Label();
			label2 = new Label();
			step4sub1Label = new LinkLabel();
			label1 = new Label();
			step2Label = new Label();
			browseButton = new Button();
			licenseFileTextbox = new TextBox();
			flowLayoutPanel1 = new FlowLayoutPanel();
			labelSubCaption = new Label();
			labelCaption = new Label();
			pnlCopyUnique = new TableLayoutPanel();
			copyActDataBtn = new Button();
			step1Label = new Label();
			pnlContent = new TableLayoutPanel();
			labelValidator = new Label();
			pnlParams.SuspendLayout();
			flowLayoutPanel1.SuspendLayout();
			pnlCopyUnique.SuspendLayout();
			pnlContent.SuspendLayout();
			SuspendLayout();
			// 
			// openFileDialog1
			// 
			openFileDialog1.DefaultExt = "swlic";
			openFileDialog1.Filter = "License Files (*.lic)|*.lic|All files (*.*)|*.*";
			openFileDialog1.FileOk += openFileDialog1_FileOk;
			// 
			// step3Label
			// 
			step3Label.AutoSize = true;
			pnlContent.SetColumnSpan(step3Label, 2);
			step3Label.Location = new Point(19, 100);
			step3Label.Margin = new Padding(0, 0, 3, 0);
			step3Label.Name = "step3Label";
			step3Label.Size = new Size(348, 26);
			step3Label.TabIndex = 24;
			step3Label.Text = "Transfer the document to a computer with internet access. For example, transfer the document to a shared location.";
			// 
			// labelStep3
			// 
			labelStep3.AutoSize = true;
			labelStep3.Location = new Point(0, 100);
			labelStep3.Margin = new Padding(0);
			labelStep3.Name = "labelStep3";
			labelStep3.Size = new Size(16, 13);
			labelStep3.TabIndex = 30;
			labelStep3.Text = "3.";
			// 
			// labelStep4
			// 
			labelStep4.AutoSize = true;
			labelStep4.Location = new Point(0, 126);
			labelStep4.Margin = new Padding(0);
			labelStep4.Name = "labelStep4";
			labelStep4.Size = new Size(16, 13);
			labelStep4.TabIndex = 31;
			labelStep4.Text = "4.";
			// 
			// labelStep2
			// 
			labelStep2.AutoSize = true;
			labelStep2.Location = new Point(0, 87);
			labelStep2.Margin = new Padding(0);
			labelStep2.Name = "labelStep2";
			labelStep2.Size = new Size(16, 13);
			labelStep2.TabIndex = 29;
			labelStep2.Text = "2.";
			// 
			// label4Step
			// 
			label4Step.AutoSize = true;
			pnlContent.SetColumnSpan(label4Step, 2);
			label4Step.Location = new Point(19, 126);
			label4Step.Margin = new Padding(0, 0, 3, 0);
			label4Step.Name = "label4Step";
			label4Step.Size = new Size(186, 13);
			label4Step.TabIndex = 32;
			label4Step.Text = "On the computer with internet access:";
			// 
			// labelStep1
			// 
			labelStep1.AutoSize = true;
			labelStep1.Location = new Point(0, 68);
			labelStep1.Margin = new Padding(0, 6, 0, 0);
			labelStep1.Name = "labelStep1";
			labelStep1.Size = new Size(16, 13);
			labelStep1.TabIndex = 28;
			labelStep1.Text = "1.";
			// 
			// labelStep5
			// 
			labelStep5.AutoSize = true;
			labelStep5.Location = new Point(0, 192);
			labelStep5.Margin = new Padding(0);
			labelStep5.Name = "labelStep5";
			labelStep5.Size = new Size(16, 13);
			labelStep5.TabIndex = 37;
			labelStep5.Text = "5.";
			// 
			// headerLabel
			// 
			headerLabel.AutoSize = true;
			pnlContent.SetColumnSpan(headerLabel, 3);
			headerLabel.Location = new Point(3, 23);
			headerLabel.MinimumSize = new Size(383, 0);
			headerLabel.Name = "headerLabel";
			headerLabel.Size = new Size(384, 39);
			headerLabel.TabIndex = 14;
			headerLabel.Text = resources.GetString("headerLabel.Text");
			// 
			// licenseFileLocationLbl
			// 
			licenseFileLocationLbl.AutoSize = true;
			pnlContent.SetColumnSpan(licenseFileLocationLbl, 2);
			licenseFileLocationLbl.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			licenseFileLocationLbl.Location = new Point(19, 205);
			licenseFileLocationLbl.Margin = new Padding(0);
			licenseFileLocationLbl.Name = "licenseFileLocationLbl";
			licenseFileLocationLbl.Size = new Size(127, 13);
			licenseFileLocationLbl.TabIndex = 20;
			licenseFileLocationLbl.Text = "License Key File location:";
			// 
			// step5label
			// 
			step5label.AutoSize = true;
			pnlContent.SetColumnSpan(step5label, 2);
			step5label.Location = new Point(19, 192);
			step5label.Margin = new Padding(0, 0, 3, 0);
			step5label.Name = "step5label";
			step5label.Size = new Size(268, 13);
			step5label.TabIndex = 38;
			step5label.Text = "Browse to the license key file location, then click 'Next'.";
			// 
			// pnlParams
			// 
			pnlParams.AutoSize = true;
			pnlParams.ColumnCount = 2;
			pnlContent.SetColumnSpan(pnlParams, 2);
			pnlParams.ColumnStyles.Add(new ColumnStyle());
			pnlParams.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			pnlParams.Controls.Add(label1, 0, 0);
			pnlParams.Controls.Add(step4sub1Label, 1, 0);
			pnlParams.Controls.Add(label2, 0, 1);
			pnlParams.Controls.Add(label3, 0, 2);
			pnlParams.Controls.Add(step4sub3Label, 1, 2);
			pnlParams.Controls.Add(step4sub2Label, 1, 1);
			pnlParams.Location = new Point(19, 139);
			pnlParams.Margin = new Padding(0);
			pnlParams.Name = "pnlParams";
			pnlParams.RowCount = 3;
			pnlParams.RowStyles.Add(new RowStyle());
			pnlParams.RowStyles.Add(new RowStyle());
			pnlParams.RowStyles.Add(new RowStyle());
			pnlParams.Size = new Size(371, 53);
			pnlParams.TabIndex = 40;
			// 
			// step4sub2Label
			// 
			step4sub2Label.AutoSize = true;
			step4sub2Label.Location = new Point(19, 13);
			step4sub2Label.Margin = new Padding(0, 0, 0, 1);
			step4sub2Label.Name = "step4sub2Label";
			step4sub2Label.Size = new Size(306, 13);
			step4sub2Label.TabIndex = 25;
			step4sub2Label.Text = "Navigate to your product and click ‘Manually Register License’.";
			// 
			// step4sub3Label
			// 
			step4sub3Label.AutoSize = true;
			step4sub3Label.Location = new Point(19, 27);
			step4sub3Label.Margin = new Padding(0);
			step4sub3Label.Name = "step4sub3Label";
			step4sub3Label.Size = new Size(337, 26);
			step4sub3Label.TabIndex = 36;
			step4sub3Label.Text = "Provide the Machine ID you transferred in Step 3, and then download your license key file.";
			// 
			// label3
			// 
			label3.AutoSize = true;
			label3.Location = new Point(3, 27);
			label3.Margin = new Padding(3, 0, 0, 0);
			label3.Name = "label3";
			label3.Size = new Size(16, 13);
			label3.TabIndex = 35;
			label3.Text = "c)";
			// 
			// label2
			// 
			label2.AutoSize = true;
			label2.Location = new Point(3, 13);
			label2.Margin = new Padding(3, 0, 0, 0);
			label2.Name = "label2";
			label2.Size = new Size(16, 13);
			label2.TabIndex = 34;
			label2.Text = "b)";
			// 
			// step4sub1Label
			// 
			step4sub1Label.AutoSize = true;
			step4sub1Label.LinkArea = new LinkArea(0, 0);
			step4sub1Label.Location = new Point(19, 0);
			step4sub1Label.Margin = new Padding(0);
			step4sub1Label.Name = "step4sub1Label";
			step4sub1Label.Size = new Size(179, 13);
			step4sub1Label.TabIndex = 15;
			step4sub1Label.Text = "Browse to {0} and log into the portal.";
			step4sub1Label.LinkClicked += step3Label_LinkClicked;
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Location = new Point(3, 0);
			label1.Margin = new Padding(3, 0, 0, 0);
			label1.Name = "label1";
			label1.Size = new Size(16, 13);
			label1.TabIndex = 33;
			label1.Text = "a)";
			// 
			// step2Label
			// 
			step2Label.AutoSize = true;
			pnlContent.SetColumnSpan(step2Label, 2);
			step2Label.Location = new Point(19, 87);
			step2Label.Margin = new Padding(0);
			step2Label.Name = "step2Label";
			step2Label.Size = new Size(256, 13);
			step2Label.TabIndex = 18;
			step2Label.Text = "Paste the copied data into your text editor document.";
			// 
			// browseButton
			// 
			browseButton.Location = new Point(286, 221);
			browseButton.Margin = new Padding(3, 3, 7, 3);
			browseButton.Name = "browseButton";
			browseButton.Size = new Size(97, 23);
			browseButton.TabIndex = 22;
			browseButton.Text = "Browse";
			browseButton.UseVisualStyleBackColor = true;
			browseButton.Click += browseButton_Click;
			// 
			// licenseFileTextbox
			// 
			licenseFileTextbox.Location = new Point(22, 222);
			licenseFileTextbox.Margin = new Padding(3, 4, 3, 3);
			licenseFileTextbox.Name = "licenseFileTextbox";
			licenseFileTextbox.Size = new Size(258, 20);
			licenseFileTextbox.TabIndex = 21;
			licenseFileTextbox.TextChanged += licenseFileTextbox_TextChanged;
			// 
			// flowLayoutPanel1
			// 
			flowLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			flowLayoutPanel1.AutoSize = true;
			pnlContent.SetColumnSpan(flowLayoutPanel1, 3);
			flowLayoutPanel1.Controls.Add(labelCaption);
			flowLayoutPanel1.Controls.Add(labelSubCaption);
			flowLayoutPanel1.Location = new Point(3, 3);
			flowLayoutPanel1.Name = "flowLayoutPanel1";
			flowLayoutPanel1.Size = new Size(384, 17);
			flowLayoutPanel1.TabIndex = 0;
			// 
			// labelSubCaption
			// 
			labelSubCaption.AutoSize = true;
			labelSubCaption.Font = new Font("Microsoft Sans Serif", 9.25F, FontStyle.Regular, GraphicsUnit.Point, 238);
			labelSubCaption.Location = new Point(132, 0);
			labelSubCaption.Name = "labelSubCaption";
			labelSubCaption.Padding = new Padding(0, 1, 0, 0);
			labelSubCaption.Size = new Size(145, 17);
			labelSubCaption.TabIndex = 27;
			labelSubCaption.Text = "(no internet connection)";
			// 
			// labelCaption
			// 
			labelCaption.AutoSize = true;
			labelCaption.Font = new Font("Microsoft Sans Serif", 10.25F, FontStyle.Bold, GraphicsUnit.Point, 238);
			labelCaption.Location = new Point(0, 0);
			labelCaption.Margin = new Padding(0, 0, 3, 0);
			labelCaption.Name = "labelCaption";
			labelCaption.Size = new Size(126, 17);
			labelCaption.TabIndex = 26;
			labelCaption.Text = "Activate product";
			// 
			// pnlCopyUnique
			// 
			pnlCopyUnique.ColumnCount = 2;
			pnlContent.SetColumnSpan(pnlCopyUnique, 2);
			pnlCopyUnique.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			pnlCopyUnique.ColumnStyles.Add(new ColumnStyle());
			pnlCopyUnique.Controls.Add(step1Label, 0, 0);
			pnlCopyUnique.Controls.Add(copyActDataBtn, 1, 0);
			pnlCopyUnique.Location = new Point(19, 62);
			pnlCopyUnique.Margin = new Padding(0);
			pnlCopyUnique.MaximumSize = new Size(386, 0);
			pnlCopyUnique.MinimumSize = new Size(366, 25);
			pnlCopyUnique.Name = "pnlCopyUnique";
			pnlCopyUnique.RowCount = 1;
			pnlCopyUnique.RowStyles.Add(new RowStyle());
			pnlCopyUnique.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
			pnlCopyUnique.Size = new Size(371, 25);
			pnlCopyUnique.TabIndex = 42;
			// 
			// copyActDataBtn
			// 
			copyActDataBtn.Anchor = AnchorStyles.Top;
			copyActDataBtn.AutoSize = true;
			copyActDataBtn.Location = new Point(214, 1);
			copyActDataBtn.Margin = new Padding(0, 1, 7, 1);
			copyActDataBtn.MaximumSize = new Size(0, 23);
			copyActDataBtn.MinimumSize = new Size(150, 23);
			copyActDataBtn.Name = "copyActDataBtn";
			copyActDataBtn.Size = new Size(150, 23);
			copyActDataBtn.TabIndex = 17;
			copyActDataBtn.Text = "Copy Unique Machine ID";
			copyActDataBtn.UseVisualStyleBackColor = true;
			copyActDataBtn.Click += copyActDataBtn_Click;
			// 
			// step1Label
			// 
			step1Label.AutoSize = true;
			step1Label.Location = new Point(0, 6);
			step1Label.Margin = new Padding(0, 6, 0, 0);
			step1Label.Name = "step1Label";
			step1Label.Size = new Size(158, 13);
			step1Label.TabIndex = 16;
			step1Label.Text = "Click ‘Copy Unique Machine ID’";
			// 
			// pnlContent
			// 
			pnlContent.ColumnCount = 3;
			pnlContent.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 19F));
			pnlContent.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 264F));
			pnlContent.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 107F));
			pnlContent.Controls.Add(pnlCopyUnique, 1, 2);
			pnlContent.Controls.Add(flowLayoutPanel1, 0, 0);
			pnlContent.Controls.Add(licenseFileTextbox, 1, 9);
			pnlContent.Controls.Add(browseButton, 2, 9);
			pnlContent.Controls.Add(step2Label, 1, 3);
			pnlContent.Controls.Add(pnlParams, 1, 6);
			pnlContent.Controls.Add(step5label, 1, 7);
			pnlContent.Controls.Add(licenseFileLocationLbl, 1, 8);
			pnlContent.Controls.Add(headerLabel, 0, 1);
			pnlContent.Controls.Add(labelStep5, 0, 7);
			pnlContent.Controls.Add(labelStep1, 0, 2);
			pnlContent.Controls.Add(label4Step, 1, 5);
			pnlContent.Controls.Add(labelStep2, 0, 3);
			pnlContent.Controls.Add(labelStep4, 0, 5);
			pnlContent.Controls.Add(labelStep3, 0, 4);
			pnlContent.Controls.Add(step3Label, 1, 4);
			pnlContent.Controls.Add(labelValidator, 0, 10);
			pnlContent.Location = new Point(21, 15);
			pnlContent.Margin = new Padding(3, 0, 3, 3);
			pnlContent.Name = "pnlContent";
			pnlContent.RowCount = 12;
			pnlContent.RowStyles.Add(new RowStyle());
			pnlContent.RowStyles.Add(new RowStyle());
			pnlContent.RowStyles.Add(new RowStyle());
			pnlContent.RowStyles.Add(new RowStyle());
			pnlContent.RowStyles.Add(new RowStyle());
			pnlContent.RowStyles.Add(new RowStyle());
			pnlContent.RowStyles.Add(new RowStyle());
			pnlContent.RowStyles.Add(new RowStyle());
			pnlContent.RowStyles.Add(new RowStyle());
			pnlContent.RowStyles.Add(new RowStyle());
			pnlContent.RowStyles.Add(new RowStyle(SizeType.Absolute, 48F));
			pnlContent.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
			pnlContent.Size = new Size(390, 317);
			pnlContent.TabIndex = 41;
			// 
			// labelValidator
			// 
			labelValidator.AutoSize = true;
			pnlContent.SetColumnSpan(labelValidator, 3);
			labelValidator.ForeColor = Color.Red;
			labelValidator.Location = new Point(3, 247);
			labelValidator.Name = "labelValidator";
			labelValidator.Size = new Size(0, 13);
			labelValidator.TabIndex = 46;
			// 
			// ActivationOffline
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(pnlContent);
			Name = "ActivationOffline";
			Size = new Size(429, 336);
			pnlParams.ResumeLayout(false);
			pnlParams.PerformLayout();
			flowLayoutPanel1.ResumeLayout(false);
			flowLayoutPanel1.PerformLayout();
			pnlCopyUnique.ResumeLayout(false);
			pnlCopyUnique.PerformLayout();
			pnlContent.ResumeLayout(false);
			pnlContent.PerformLayout();
			ResumeLayout(false);
		}
	}
}
