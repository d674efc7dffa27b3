/*
 * A Windows Forms dialog for entering a credential name, username and password, used both to add a
 * credential and to edit one, with an option to keep it as a shared credential. The constructor
 * builds a shared-credential manager and fills a combo box with a placeholder followed by stored
 * shared credentials of the same kind. Every text change and every toggle of the checkbox runs
 * ValidateCredentials, which enables Test and Add only when all checks pass. When adding, the Add
 * click can store the credential at once. When editing, the constructor deletes the stored shared
 * copy and FormClosing stores WmiCredentials again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

using System.Windows.Forms;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Data.Credentials;
using ValteMex.NTM.Data.DAL.Credentials;

namespace ValteMex.NTM.Client.NetworkScan
{
	internal sealed class AddEditWmiCredential : Form
	{
		/// <summary>
		/// Limits the combo list and the duplicate checks to credentials whose IsVimCredential
		/// matches, and picks the help topic.
		/// </summary>
		private readonly bool isVim;

		private readonly UsernameCredentials credentialsForEdit;

		/// <summary>
		/// Shared state when editing began, put back on the checkbox if the edit is abandoned.
		/// </summary>
		private readonly bool wasShared;

		/// <summary>
		/// Holds the caller's list instance itself, so the Remove in the edit constructor also
		/// changes the caller's list.
		/// </summary>
		private readonly IList<string> existingCredentialName = new List<string>();

		private readonly bool isEdit;

		private readonly ICredentialsManager sharedCredsManager;

		public UsernameCredentials WmiCredentials { get; private set; }

		public bool IsShared { get; private set; }

		/// <summary>
		/// First combo entry. When SelectedItem equals it, the user is creating a new credential
		/// rather than reusing a shared one.
		/// </summary>
		private readonly UsernameCredentials dummy = new UsernameCredentials { Name = "<New Credential>"};

		/// <summary>
		/// Result of the latest ValidateCredentials run. FormClosing reads it to decide whether to
		/// restore the original values.
		/// </summary>
		private bool validated;

		private IContainer components;
		private Panel panel1;
		private ComboBox sharedCredsComboBox;
		private Label sharedCredLbl;
		private TableLayoutPanel tableLayoutPanel2;
		private Button testBtn;
		private FlowLayoutPanel buttonsPanel;
		private Button cancelBt;
		private Button addBt;
		private TableLayoutPanel tableLayoutPanel1;
		private TableLayoutPanel tableLayoutPanel3;
		private Label descriptionLab;
		private Label confPasswordErrorLab;
		private TextBox confPasswordTb;
		private Label confPassLab;
		private Label passwordErrorLab;
		private TextBox passowrdTb;
		private Label passwordLab;
		private LinkLabel linkText;
		private Label helpLab;
		private Label userNameErrorLab;
		private TextBox userNameTb;
		private Label userNameLab;
		private Label credentialNameErrorLab;
		private CheckBox isSharedCheckBox;
		private TextBox nameTb;
		private Label nameLab;

		/// <summary>
		/// Add mode. The final ValidateCredentials call starts with Test and Add disabled, because
		/// the name box is still empty.
		/// </summary>
		public AddEditWmiCredential(string title, string userNameHelpText, IList<string> listExistingCredentials, string buttonName, bool linkTextVisible, bool isVim, bool isDescriptionVisible, string descriptionText, bool isShared)
		{
			InitializeComponent();
			Text = title;
			addBt.Text = buttonName;
			helpLab.Text = userNameHelpText;
			linkText.Visible = linkTextVisible;
			descriptionLab.Text = descriptionText;
			descriptionLab.Visible = isDescriptionVisible;
			IsShared =isSharedCheckBox.Checked = isShared;
			existingCredentialName = listExistingCredentials;
			this.isVim = isVim;
			isEdit = false;
			sharedCredsManager = new CredentialsManagerBuilder().Build(new SharedCredsAccessorsFactory());
			FillComboBox();
			this.ValidateCredentials(null, null);

		}

		public AddEditWmiCredential(UsernameCredentials wmiCredentials, string title, string userNameHelpText, IList<string> listExistingCredentials, string buttonName, bool linkTextVisible, bool isDescriptionVisible, string descriptionText, bool isShared)
			: this(title, userNameHelpText, listExistingCredentials, buttonName, linkTextVisible, wmiCredentials.IsVimCredential, isDescriptionVisible, descriptionText, isShared)
		{
			this.wasShared = isShared;
			WmiCredentials = wmiCredentials;
			nameTb.Text = wmiCredentials.Name;
			userNameTb.Text = wmiCredentials.Username;
			passowrdTb.Text = wmiCredentials.Password;
			confPasswordTb.Text = wmiCredentials.Password;
			isEdit = true;
			panel1.Visible = false;
			credentialsForEdit = wmiCredentials;
			// Removes the edited name so that keeping it unchanged does not fail the
			// duplicate-name check.
			existingCredentialName.Remove(wmiCredentials.Name);
			// The stored shared copy is deleted now and stored again in FormClosing while IsShared
			// is true. Unchecking the box therefore leaves it deleted.
			if (isShared)
			{
				int oldCredsID = sharedCredsManager.GetCredentialId(wmiCredentials);
				sharedCredsManager.DeleteCredential<UsernameCredentials>(oldCredsID);
			}

			SetInputsAvailability(true);
			this.ValidateCredentials(null, null);
		}

		/// <summary>
		/// Builds the list as the placeholder plus matching shared credentials sorted by name, then
		/// shows each item by its Name property.
		/// </summary>
		private void FillComboBox()
		{
			var credList = new List<UsernameCredentials>() {dummy};
			credList.AddRange(sharedCredsManager.GetCredentialsList<UsernameCredentials>().Where(c => c.IsVimCredential == isVim).OrderBy(c => c.Name));
			sharedCredsComboBox.DataSource = credList;
			sharedCredsComboBox.DisplayMember = "Name";
		}

		/// <summary>
		/// addBt has DialogResult.OK, so the form closes after this handler and the caller reads
		/// WmiCredentials.
		/// </summary>
		private void AddBtClick(object sender, EventArgs e)
		{
			WmiCredentials = new UsernameCredentials
			{
				Name = nameTb.Text,
				Username = userNameTb.Text,
				Password = passowrdTb.Text,
				IsVimCredential = isVim,
				ID = credentialsForEdit?.ID
			};
			// In edit mode, storing happens in FormClosing.
			if (isEdit)
			{
				return;
			}
			// A shared credential picked from the combo is already stored, so only a new one is
			// stored here.
			if (sharedCredsComboBox.SelectedItem.Equals(dummy) && IsShared)
			{
				 sharedCredsManager.StoreCredentials(new List<ValteMex.Orion.Core.SharedCredentials.Credential>() { WmiCredentials });
					
			}

		}

		/// <summary>
		/// Checks run in a fixed order, and the first failure shows its error label, disables Test
		/// and Add, and stops. For example, name "a" with an empty username shows only the username
		/// error. Trim is used only for the emptiness tests. The password comparison uses the raw
		/// text, so "abc " and "abc" do not match.
		/// </summary>
		private void ValidateCredentials(object sender, EventArgs e)
		{
			userNameErrorLab.Visible = credentialNameErrorLab.Visible = passwordErrorLab.Visible = confPasswordErrorLab.Visible = false;

			if (string.IsNullOrEmpty(nameTb.Text.Trim()))
			{
				credentialNameErrorLab.Visible = true;
				credentialNameErrorLab.Text = Resources.LSGUICODE_VB0_112;
				testBtn.Enabled = addBt.Enabled = false;
				validated = false;
				return;
			}
			if (string.IsNullOrEmpty(userNameTb.Text.Trim()))
			{
				userNameErrorLab.Visible = true;
				testBtn.Enabled = addBt.Enabled = false;
				validated = false;
				return;
			}
			if (string.IsNullOrEmpty(passowrdTb.Text.Trim()))
			{
				passwordErrorLab.Visible = true;
				testBtn.Enabled = addBt.Enabled = false;
				validated = false;
				return;
			}
			if (string.IsNullOrEmpty(confPasswordTb.Text.Trim()) || passowrdTb.Text!=confPasswordTb.Text)
			{
				confPasswordErrorLab.Visible = true;
				testBtn.Enabled = addBt.Enabled = false;
				validated = false;
				return;
			}

			// In edit mode, the new name may not match another shared credential of the same kind,
			// excluding the one with the original name. In add mode with the placeholder selected,
			// it may not match any shared credential. A picked shared credential skips this test,
			// since its name would match itself.
			if (IsShared)
			{
				if ((isEdit &&
				     sharedCredsManager.GetCredentialsList<UsernameCredentials>().Where(c => c.IsVimCredential == isVim && !c.Name.Equals(credentialsForEdit.Name)).Any(c => c.Name.Equals(nameTb.Text.Trim()))) ||
				    ((!isEdit && sharedCredsComboBox.SelectedItem.Equals(dummy)) && sharedCredsManager.GetCredentialsList<UsernameCredentials>().Any(c => c.IsVimCredential == isVim && c.Name.Equals(nameTb.Text.Trim()))))
				{
					credentialNameErrorLab.Visible = true;
					credentialNameErrorLab.Text = Resources.LSGUICODE_VB0_113;
					testBtn.Enabled = addBt.Enabled = false;
					validated = false;
					return;
				}
			}
			if (existingCredentialName.Contains(nameTb.Text.Trim()))
			{
				credentialNameErrorLab.Visible = true;
				credentialNameErrorLab.Text = Resources.LSGUICODE_IB0_1;
				testBtn.Enabled = addBt.Enabled = false;
				validated = false;
				return;
			}
			validated = true;
			testBtn.Enabled = addBt.Enabled = true;

		}

		/// <summary>
		/// Tests the unsaved field values in a modal test form without storing anything.
		/// </summary>
		private void TestBtnClick(object sender, EventArgs e)
		{					
			UsernameCredentials credential = new UsernameCredentials
			{
				Name = nameTb.Text,
				Username = userNameTb.Text,
				Password = passowrdTb.Text,
				IsVimCredential = isVim,
				ID = credentialsForEdit?.ID
			};
			var credTestForm = new CredentialsTestForm(credential);
			credTestForm.ShowDialog();
		}

		private void LinkTextLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			OfflineHelpViewer.Show(isVim ? "privileges" : "windowscreds");
		}

		/// <summary>
		/// The shared panel is hidden in edit mode, so selection changes are ignored there. Picking
		/// a stored credential copies and locks its values. Picking the placeholder clears and
		/// unlocks the inputs.
		/// </summary>
		private void SharedCredsComboBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			if (isEdit)
			{
				return;
			}
			bool isDummy = sharedCredsComboBox.SelectedItem.Equals(dummy);
			addBt.Enabled = testBtn.Enabled =  !isDummy;
			if (!isDummy)
			{
				FillInputs(new Tuple<UsernameCredentials, bool>(sharedCredsComboBox.SelectedItem as UsernameCredentials,true),!isEdit);
				return;
			}
			passowrdTb.Text = userNameTb.Text = confPasswordTb.Text = nameTb.Text = String.Empty;
			SetInputsAvailability(true);

		}
		private void SetInputsAvailability(bool available)
		{
			nameTb.Enabled = isSharedCheckBox.Enabled = confPasswordTb.Enabled = userNameTb.Enabled = passowrdTb.Enabled = available;
		}
		/// <summary>
		/// Setting the checkbox raises CheckedChanged when the value changes, which keeps IsShared
		/// in step. onAdd locks the inputs so a picked shared credential cannot be altered.
		/// </summary>
		private void FillInputs(Tuple<UsernameCredentials, bool> cred, bool onAdd)
		{
			passowrdTb.Text = cred.Item1.Password;
			userNameTb.Text = cred.Item1.Username;
			confPasswordTb.Text = cred.Item1.Password;
			nameTb.Text = cred.Item1.Name;
			isSharedCheckBox.Checked = cred.Item2;
			if (onAdd)
			{
				SetInputsAvailability(false);
			}
			this.ValidateCredentials(null, null);
		}

		/// <summary>
		/// Only edit mode needs work here, since add mode stores its credential in AddBtClick.
		/// </summary>
		private void AddEditWmiCredentialFormClosing(object sender, FormClosingEventArgs e)
		{
			if (isEdit)
			{
				// Closing through the window, the system or Cancel, or while input is invalid, puts back
				// the original values. Resetting the checkbox also resets IsShared to wasShared
				// through CheckedChanged, so this must run before the IsShared test below.
				if (!validated || DialogResult == DialogResult.Cancel || e.CloseReason == CloseReason.UserClosing || e.CloseReason == CloseReason.TaskManagerClosing || e.CloseReason == CloseReason.WindowsShutDown || e.CloseReason == CloseReason.ApplicationExitCall)
				{
					FillInputs(new Tuple<UsernameCredentials, bool>(credentialsForEdit,wasShared),false);
				}
				// IsShared holds the final checkbox state after any restore above.
				if (IsShared)
				{
					sharedCredsManager.StoreCredentials(new List<ValteMex.Orion.Core.SharedCredentials.Credential>(){WmiCredentials});
				}
			}
		}

		/// <summary>
		/// Rerunning validation matters because the shared duplicate-name check only applies while
		/// IsShared is true.
		/// </summary>
		private void IsSharedCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			IsShared = isSharedCheckBox.Checked;
			this.ValidateCredentials(null,null);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Layout is built from resources. The four text boxes and the checkbox feed
		/// ValidateCredentials. The checkbox is checked before its handler is attached, so only the
		/// constructor's assignment can raise CheckedChanged.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(AddEditWmiCredential));
			panel1 = new Panel();
			sharedCredsComboBox = new ComboBox();
			sharedCredLbl = new Label();
			tableLayoutPanel2 = new TableLayoutPanel();
			testBtn = new Button();
			buttonsPanel = new FlowLayoutPanel();
			cancelBt = new Button();
			addBt = new Button();
			tableLayoutPanel1 = new TableLayoutPanel();
			tableLayoutPanel3 = new TableLayoutPanel();
			descriptionLab = new Label();
			confPasswordErrorLab = new Label();
			confPasswordTb = new TextBox();
			confPassLab = new Label();
			passwordErrorLab = new Label();
			passowrdTb = new TextBox();
			passwordLab = new Label();
			linkText = new LinkLabel();
			helpLab = new Label();
			userNameErrorLab = new Label();
			userNameTb = new TextBox();
			userNameLab = new Label();
			credentialNameErrorLab = new Label();
			isSharedCheckBox = new CheckBox();
			nameTb = new TextBox();
			nameLab = new Label();
			panel1.SuspendLayout();
			tableLayoutPanel2.SuspendLayout();
			buttonsPanel.SuspendLayout();
			tableLayoutPanel1.SuspendLayout();
			tableLayoutPanel3.SuspendLayout();
			SuspendLayout();

			// panel1
			resources.ApplyResources(panel1, "panel1");
			panel1.Controls.Add(sharedCredsComboBox);
			panel1.Controls.Add(sharedCredLbl);
			panel1.Name = "panel1";

			// sharedCredsComboBox
			sharedCredsComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			sharedCredsComboBox.FormattingEnabled = true;
			resources.ApplyResources(sharedCredsComboBox, "sharedCredsComboBox");
			sharedCredsComboBox.Name = "sharedCredsComboBox";
			sharedCredsComboBox.SelectedIndexChanged += SharedCredsComboBoxSelectedIndexChanged;

			// sharedCredLbl
			resources.ApplyResources(sharedCredLbl, "sharedCredLbl");
			sharedCredLbl.Name = "sharedCredLbl";

			// tableLayoutPanel2
			resources.ApplyResources(tableLayoutPanel2, "tableLayoutPanel2");
			tableLayoutPanel2.Controls.Add(testBtn, 0, 0);
			tableLayoutPanel2.Controls.Add(buttonsPanel, 1, 0);
			tableLayoutPanel2.Name = "tableLayoutPanel2";

			// testBtn
			resources.ApplyResources(testBtn, "testBtn");
			testBtn.Name = "testBtn";
			testBtn.UseVisualStyleBackColor = true;
			testBtn.Click += TestBtnClick;

			// buttonsPanel
			resources.ApplyResources(buttonsPanel, "buttonsPanel");
			buttonsPanel.Controls.Add(cancelBt);
			buttonsPanel.Controls.Add(addBt);
			buttonsPanel.Name = "buttonsPanel";

			// cancelBt
			resources.ApplyResources(cancelBt, "cancelBt");
			cancelBt.DialogResult = DialogResult.Cancel;
			cancelBt.Name = "cancelBt";
			cancelBt.UseVisualStyleBackColor = true;

			// addBt
			resources.ApplyResources(addBt, "addBt");
			addBt.DialogResult = DialogResult.OK;
			addBt.Name = "addBt";
			addBt.UseVisualStyleBackColor = true;
			addBt.Click += AddBtClick;

			// tableLayoutPanel1
			resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
			tableLayoutPanel1.Controls.Add(tableLayoutPanel2, 0, 2);
			tableLayoutPanel1.Controls.Add(panel1, 0, 0);
			tableLayoutPanel1.Controls.Add(tableLayoutPanel3, 0, 1);
			tableLayoutPanel1.Name = "tableLayoutPanel1";

			// tableLayoutPanel3
			resources.ApplyResources(tableLayoutPanel3, "tableLayoutPanel3");
			tableLayoutPanel3.Controls.Add(descriptionLab, 0, 0);
			tableLayoutPanel3.Controls.Add(confPasswordErrorLab, 0, 15);
			tableLayoutPanel3.Controls.Add(confPasswordTb, 0, 14);
			tableLayoutPanel3.Controls.Add(confPassLab, 0, 13);
			tableLayoutPanel3.Controls.Add(passwordErrorLab, 0, 12);
			tableLayoutPanel3.Controls.Add(passowrdTb, 0, 11);
			tableLayoutPanel3.Controls.Add(passwordLab, 0, 10);
			tableLayoutPanel3.Controls.Add(linkText, 0, 9);
			tableLayoutPanel3.Controls.Add(helpLab, 0, 8);
			tableLayoutPanel3.Controls.Add(userNameErrorLab, 0, 7);
			tableLayoutPanel3.Controls.Add(userNameTb, 0, 6);
			tableLayoutPanel3.Controls.Add(userNameLab, 0, 5);
			tableLayoutPanel3.Controls.Add(credentialNameErrorLab, 0, 4);
			tableLayoutPanel3.Controls.Add(isSharedCheckBox, 0, 3);
			tableLayoutPanel3.Controls.Add(nameTb, 0, 2);
			tableLayoutPanel3.Controls.Add(nameLab, 0, 1);
			tableLayoutPanel3.Name = "tableLayoutPanel3";

			// descriptionLab
			resources.ApplyResources(descriptionLab, "descriptionLab");
			descriptionLab.Name = "descriptionLab";

			// confPasswordErrorLab
			resources.ApplyResources(confPasswordErrorLab, "confPasswordErrorLab");
			confPasswordErrorLab.ForeColor = Color.Red;
			confPasswordErrorLab.Name = "confPasswordErrorLab";

			// confPasswordTb
			resources.ApplyResources(confPasswordTb, "confPasswordTb");
			confPasswordTb.Name = "confPasswordTb";
			confPasswordTb.UseSystemPasswordChar = true;
			confPasswordTb.TextChanged += ValidateCredentials;

			// confPassLab
			resources.ApplyResources(confPassLab, "confPassLab");
			confPassLab.Name = "confPassLab";

			// passwordErrorLab
			resources.ApplyResources(passwordErrorLab, "passwordErrorLab");
			passwordErrorLab.ForeColor = Color.Red;
			passwordErrorLab.Name = "passwordErrorLab";

			// passowrdTb
			resources.ApplyResources(passowrdTb, "passowrdTb");
			passowrdTb.Name = "passowrdTb";
			passowrdTb.UseSystemPasswordChar = true;
			passowrdTb.TextChanged += ValidateCredentials;

			// passwordLab
			resources.ApplyResources(passwordLab, "passwordLab");
			passwordLab.Name = "passwordLab";

			// linkText
			linkText.ActiveLinkColor = Color.LightSkyBlue;
			resources.ApplyResources(linkText, "linkText");
			linkText.ForeColor = Color.SteelBlue;
			linkText.LinkBehavior = LinkBehavior.HoverUnderline;
			linkText.LinkColor = Color.RoyalBlue;
			linkText.Name = "linkText";
			linkText.TabStop = true;
			linkText.VisitedLinkColor = Color.FromArgb(128, 128, 255);
			linkText.LinkClicked += LinkTextLinkClicked;

			// helpLab
			resources.ApplyResources(helpLab, "helpLab");
			helpLab.ForeColor = Color.Gray;
			helpLab.Name = "helpLab";

			// userNameErrorLab
			resources.ApplyResources(userNameErrorLab, "userNameErrorLab");
			userNameErrorLab.ForeColor = Color.Red;
			userNameErrorLab.Name = "userNameErrorLab";

			// userNameTb
			resources.ApplyResources(userNameTb, "userNameTb");
			userNameTb.Name = "userNameTb";
			userNameTb.TextChanged += ValidateCredentials;

			// userNameLab
			resources.ApplyResources(userNameLab, "userNameLab");
			userNameLab.Name = "userNameLab";

			// credentialNameErrorLab
			resources.ApplyResources(credentialNameErrorLab, "credentialNameErrorLab");
			credentialNameErrorLab.ForeColor = Color.Red;
			credentialNameErrorLab.Name = "credentialNameErrorLab";

			// isSharedCheckBox
			resources.ApplyResources(isSharedCheckBox, "isSharedCheckBox");
			isSharedCheckBox.Checked = true;
			isSharedCheckBox.CheckState = CheckState.Checked;
			isSharedCheckBox.Name = "isSharedCheckBox";
			isSharedCheckBox.UseVisualStyleBackColor = true;
			isSharedCheckBox.CheckedChanged += IsSharedCheckBoxCheckedChanged;

			// nameTb
			resources.ApplyResources(nameTb, "nameTb");
			nameTb.Name = "nameTb";
			nameTb.TextChanged += ValidateCredentials;

			// nameLab
			resources.ApplyResources(nameLab, "nameLab");
			nameLab.Name = "nameLab";

			// AddEditWmiCredential
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(tableLayoutPanel1);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "AddEditWmiCredential";
			ShowIcon = false;
			ShowInTaskbar = false;
			FormClosing += AddEditWmiCredentialFormClosing;

			panel1.ResumeLayout(false);
			panel1.PerformLayout();
			tableLayoutPanel2.ResumeLayout(false);
			tableLayoutPanel2.PerformLayout();
			buttonsPanel.ResumeLayout(false);
			buttonsPanel.PerformLayout();
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel1.PerformLayout();
			tableLayoutPanel3.ResumeLayout(false);
			tableLayoutPanel3.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
