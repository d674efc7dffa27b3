/*
 * Hosts a pluggable credential details control, lets the user test the entered credential against
 * a device, and saves it through a caller-supplied callback. Initialize must run before the form
 * is used, because testing, saving and EnableUi all go through the control it installs. A test
 * runs in steps: the click handler validates the input and adds the device to a persisted list of
 * at most ten entries, then schedules a one-shot job through the scheduling service. A worker
 * thread then polls the job's status and marshals the result back to the UI thread with Invoke.
 * Cancel stops the worker and cancels the scheduled job, either when the user clicks the test's
 * Cancel button or when the form closes.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.NetworkScan.Data;
using ValteMex.NTM.Client.NetworkScan.Interfaces;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Client.ServiceReferences;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Data.Credentials;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.NTM.BusinessLayer.Jobs;
using ValteMex.NTM.BusinessLayer.Models;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.JobEngine;
using ValteMex.JobEngine.Security;
using ValteMex.NTM.JobSchedulingService.Contract;
using ValteMex.Orion.Common;
using System.Text;
using System.Collections.Specialized;
using System.Collections.Generic;
using Credential = ValteMex.Orion.Core.SharedCredentials.Credential;
using ValteMex.NTM.JobSchedulingService.Contract.Enums;

namespace ValteMex.NTM.Client.NetworkScan
{
    public partial class AddEditCredential : Form
    {
        /// <summary>
        /// Written into the credential's Description on save when auto-use is checked; otherwise
        /// the description is emptied.
        /// </summary>
        private const string AutomaticallyUsedCredential = "AutomaticallyUsedCredential";

        /// <summary>
        /// Host captured from the combo box on the UI thread before scheduling, so the job uses the
        /// text as it was at click time.
        /// </summary>
        private string device = string.Empty;
        private Credential testCredential;

        /// <summary>
        /// Written by the worker thread in VerifyCredentials and read on the UI thread in
        /// ShowTestResult.
        /// </summary>
        private volatile bool testSuccessful;

        /// <summary>
        /// Null until the first test; Cancel treats null or a stopped thread as nothing to cancel.
        /// </summary>
        private Thread testThread;
        /// <summary>
        /// Guid.Empty until a job is scheduled; Cancel contacts the service only when it holds an
        /// id.
        /// </summary>
        private Guid jobGuid;
        private ICredentialDetailsControl _currentDetailsControll;
        private Func<UiCredentialItem, bool> _saveFunc;
        /// <summary>
        /// Last known height of descriptionLabel; DescriptionLabelResize turns each resize into a
        /// height delta against it.
        /// </summary>
        private Size _prevDescriptionLabelSize;

        enum StateIcon { Success, Error, Progress };

        public AddEditCredential()
        {
            InitializeComponent();
            TestInitialization();
            // A test still running when the dialog closes is stopped and its job cancelled.
            FormClosing += (s, e) => Cancel();
        }

        /// <summary>
        /// Replaces whatever the panel held with a new TDetailsControll that fills it and resizes
        /// with it, then loads the item's credential into it.
        /// </summary>
        public void Initialize<TDetailsControll>(Func<UiCredentialItem, bool> saveFunc, UiCredentialItem credentialItem, string linkData)
            where TDetailsControll : UserControl, ICredentialDetailsControl, new()
        {
            _saveFunc = saveFunc;
            var detailsControl = new TDetailsControll();
            _currentDetailsControll = detailsControl;
            credentialDetailsPanel.Controls.Clear();
            detailsControl.SetHelpLink(linkData);
            detailsControl.Location = new Point(0, 0);
            detailsControl.Height = credentialDetailsPanel.Height;
            detailsControl.Width = credentialDetailsPanel.Width;
            detailsControl.MinimumSize = credentialDetailsPanel.MinimumSize;
            detailsControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            credentialDetailsPanel.Controls.Add(detailsControl);

            // Checking the box here fires StoreCredentialsCheckBoxCheckedChanged, which enables
            // autoUseCheckBox. The box is then locked so a stored credential cannot be turned back
            // into a discovery-only one.
            if (credentialItem.IsStoredCredential)
            {
                storeCredentialsCheckBox.Checked = true;
                storeCredentialsCheckBox.Enabled = false;
                autoUseCheckBox.Checked = credentialItem.IsAutomaticallyUsed;
            }
            detailsControl.ShowCredentialDetails(credentialItem.Item);
        }

        private void EnableUi(bool enable)
        {
            _currentDetailsControll.Enable(enable);
        }

        /// <summary>
        /// Returns the "wizard" image when the resource lookup yields null.
        /// </summary>
        private Bitmap GetIcon(StateIcon icon)
        {
            object image = null;
            switch (icon)
            {
                case StateIcon.Success:
                    image = Resources.ResourceManager.GetObject("ok_enabled");
                    break;
                case StateIcon.Error:
                    image = Resources.ResourceManager.GetObject("stop");
                    break;
                case StateIcon.Progress:
                    image = Resources.ResourceManager.GetObject("progress");
                    break;
            }
            return (Bitmap) (image ?? Resources.ResourceManager.GetObject("wizard"));
        }

        /// <summary>
        /// Refresh paints the in-progress state at once, because the caller schedules the job
        /// synchronously on the UI thread right afterwards.
        /// </summary>
        private void ShowTestProcessUI()
        {
            testPictureBox.Image = GetIcon(StateIcon.Progress);
            testPictureBox.Visible = true;
            deviceComboBox.Enabled = testCredentialButton.Visible = false;
            messageLabel.Visible = cancelTestButton.Visible = true;
            messageLabel.ForeColor = Color.Black;
            messageLabel.Text = Resources.LSGUICODE_YP0_106;
            EnableUi(false);
            Refresh();
        }

        private void ShowSimpleUI()
        {
            messageLabel.Text = string.Empty;
            cancelTestButton.Visible = testPictureBox.Visible = false;
            testCredentialButton.Visible = deviceComboBox.Enabled = true;
            EnableUi(true);
        }

        /// <summary>
        /// Runs on the UI thread through Invoke from StartTest. A failure message embeds the device
        /// text, and the extra hint differs for SNMP credentials.
        /// </summary>
        private void ShowTestResult()
        {
            if (testSuccessful)
            {
                messageLabel.Text = Resources.LSGUICODE_VB0_40;
                messageLabel.ForeColor = Color.Green;
                testPictureBox.Image = GetIcon(StateIcon.Success);
                testPictureBox.Visible = true;
            }
            else
            {
                messageLabel.Text = string.Format(Resources.LSGUICODE_VB0_41, deviceComboBox.Text);
                messageLabel.ForeColor = Color.Red;
                testPictureBox.Image = GetIcon(StateIcon.Error);
                testPictureBox.Visible = true;
                
                if (testCredential is SnmpCredentials)
                {
                    descriptionLabel.Text = Resources.LSGUICODE_MD0_19;
                }
                else
                {
                    descriptionLabel.Text = Resources.LSGUICODE_MD0_20;
                }
            }
            cancelTestButton.Visible = false;
            testCredentialButton.Visible = true;
            deviceComboBox.Enabled = true;
            EnableUi(true);
        }

        private bool ValidateDevice()
        {
            // A device is accepted if it passes either check, so a value only needs to be a valid
            // IPv4 address or a valid host name.
            return ValidationHelper.ValidateIPv4(deviceComboBox.Text)
                   || ValidationHelper.ValidateHostName(deviceComboBox.Text);
        }

        /// <summary>
        /// Body of testThread. It blocks in the polling loop, then hands control back because the
        /// controls may only be touched on the UI thread.
        /// </summary>
        private void StartTest()
        {
            VerifyCredentials();

            Invoke(new MethodInvoker(ShowTestResult));
        }

        /// <summary>
        /// Keeps the new job's id in jobGuid, where both VerifyCredentials and Cancel read it.
        /// </summary>
        private void ScheduleTestJob()
        {
            jobGuid = ScheduleTestJob(testCredential, device);
        }

        /// <summary>
        /// Schedules a credentials test job of the credential against the device and returns its id
        /// (also used by CredentialsTestForm).
        /// </summary>
        internal static Guid ScheduleTestJob(Credential testCredential, string device)
        {
            // SelectedUris is set only for a username credential flagged as VIM. It holds a URI
            // template with a {0} placeholder; for every other credential it stays null.
            var jobArguments = new StringBuilder();
            var credentialsJobConfiguration = new CredentialsJobConfiguration
            {
                Credential = testCredential,
                TargetDevice = device,
                SelectedUris = testCredential is UsernameCredentials &&
                               (testCredential as UsernameCredentials).IsVimCredential
                    ? new List<ServiceUri> { new ServiceUri { Uri = "https://{0}/sdk" } }
                    : null
            };

            // The credentials are extracted from the configuration before it is serialized into
            // the job's arguments, and are attached separately below.
            var jobCredential = credentialsJobConfiguration.ExtractCredentials();
            jobArguments.Append(SerializationHelper.ToXmlString(credentialsJobConfiguration));

            // Results are kept for 30 minutes. The timeout comes from the "CredentialsJobTimeout"
            // setting, with 60000 ms passed as the default, and the job targets the local node.
            var job = new JobDescription
            {
                TypeName = typeof(CredentialsTestJob).AssemblyQualifiedName,
                JobNamespace = typeof(CredentialsTestJob).Namespace,
                JobDetailConfiguration = jobArguments.ToString(),
                ResultTTL = TimeSpan.FromMinutes(30),
                Timeout = TimeSpan.FromMilliseconds(ConfigReader.ReadConfiguration("CredentialsJobTimeout", int.Parse, 60000)),
                TargetNode = new HostAddress("127.0.0.1", AddressType.IPV4),
                Use64Bit = ConfigReader.ReadConfiguration("AlwaysUseSWJobEngineWorker2x64", bool.Parse, true)
            };

            var scheduledJob = new ScheduledJob()
            {
                InitialWait = TimeSpan.Zero,
                State = "CredentialsJob",
                IsOneShot = true,
                Job = job
            };

            using (var schedulingClient = new SchedulingSvcClient())
            {
                // The credential is wrapped with an RSA key built from the public key that the
                // same service client is about to schedule the job with.
                scheduledJob.Job.Credential = new ValteMex.JobEngine.Credential(jobCredential,
                    CryptographyHelper.GetRSA(schedulingClient.GetPublicKey()));

                return schedulingClient.ScheduleJob(scheduledJob);
            }
        }

        private void VerifyCredentials()
        {
            testSuccessful = WaitForTestJob(jobGuid);
        }

        /// <summary>
        /// Waits for the credentials test job to end and tells whether it finished (also used by
        /// CredentialsTestForm).
        /// </summary>
        internal static bool WaitForTestJob(Guid jobGuid)
        {
            using (SchedulingSvcClient schedulingClient = new SchedulingSvcClient())
            {
                JobStatus status = JobStatus.InProgress;
                // Polls once per second. Only Failed or Finished ends the loop, and only
                // Finished counts as success.
                while (status != JobStatus.Failed && status != JobStatus.Finished)
                {
                    Thread.Sleep(1000);
                    status = schedulingClient.GetJobStatus(jobGuid);
                }
                return status == JobStatus.Finished;
            }
        }

        /// <summary>
        /// Returns early when there is no live test. Otherwise it stops the worker, cancels the job
        /// if one was scheduled, and restores the idle layout.
        /// </summary>
        private void Cancel()
        {
            if (testThread == null || testThread.ThreadState == ThreadState.Stopped)
            {
                return;
            }

            testThread.Abort();

            if (jobGuid != Guid.Empty)
            {
                var jobCancellationHelper = new JobCancellationHelper();

                using (var schedulingClient = new SchedulingSvcClient())
                {
                    jobCancellationHelper.Cancel(schedulingClient, null, jobGuid, 0, 0, false, false);
                }
            }

            ShowSimpleUI();
        }

        /// <summary>
        /// Fills the combo box from the saved device list. A missing list is replaced by an empty
        /// one and saved, so the Add and RemoveAt calls in TestCredentialButtonClick always have a
        /// collection to work on.
        /// </summary>
        private void TestInitialization()
        {
            ShowInTaskbar = false;
            var testDevicesList = Properties.Settings.Default.TestDevicesList;
            if (testDevicesList != null && testDevicesList.Count > 0)
            {
                string[] devices = new string[testDevicesList.Count];
                testDevicesList.CopyTo(devices, 0);
                deviceComboBox.Items.AddRange(devices);
            }
            else if (testDevicesList == null)
            {
                Properties.Settings.Default.TestDevicesList = new StringCollection();
                Properties.Settings.Default.Save();
            }
            messageLabel.Text = string.Empty;
            _prevDescriptionLabelSize = new Size(0, 0);
            descriptionLabel.Text = string.Empty;
            // Preloads the error icon while the picture box is still hidden.
            testPictureBox.Image = GetIcon(StateIcon.Error);
        }

        /// <summary>
        /// Clears the placeholder text on focus and switches to normal text color;
        /// DeviceComboBoxLeave puts the gray placeholder back when the box is left empty.
        /// </summary>
        private void DeviceComboBoxEnter(object sender, EventArgs e)
        {
            if (deviceComboBox.Text == Resources.LSGUICODE_VB0_37)
            {
                deviceComboBox.Text = string.Empty;
                deviceComboBox.ForeColor = SystemColors.WindowText;
            }
        }

        private void DeviceComboBoxLeave(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(deviceComboBox.Text))
            {
                deviceComboBox.Text = Resources.LSGUICODE_VB0_37;
                deviceComboBox.ForeColor = SystemColors.GrayText;
            }
        }

        /// <summary>
        /// Handles both typing and list selection. Any previous result is cleared, and hiding the
        /// picture box shrinks the form through TestPictureBoxVisibleChanged. The test button is
        /// enabled only while the text is non-empty.
        /// </summary>
        private void DeviceComboBoxTextUpdate(object sender, EventArgs e)
        {
            messageLabel.Text = string.Empty;
            descriptionLabel.Text = string.Empty;
            testPictureBox.Visible = false;
            testCredentialButton.Enabled = !string.IsNullOrEmpty(deviceComboBox.Text);
        }

        private void TestCancelButtonClick(object sender, EventArgs e)
        {
            Cancel();
        }

        private void TestCredentialButtonClick(object sender, EventArgs e)
        {
            if (_currentDetailsControll.IsCredentialValid())
            {
                testCredential = _currentDetailsControll.GetCredentialDetails();

                if (!ValidateDevice())
                {
                    messageLabel.Text = Resources.LSGUICODE_VB0_38;
                    messageLabel.ForeColor = Color.Red;
                    messageLabel.Visible = true;
                    testPictureBox.Image = GetIcon(StateIcon.Error);
                    testPictureBox.Visible = true;
                    return;
                }

                // The combo items and the saved list are loaded from one another, so removing
                // index 0 from both keeps them aligned. For example, with ten entries a new host
                // drops the oldest and is appended, leaving ten.
                if (!deviceComboBox.Items.Contains(deviceComboBox.Text))
                {
                    if (deviceComboBox.Items.Count == 10)
                    {
                        deviceComboBox.Items.RemoveAt(0);
                        Properties.Settings.Default.TestDevicesList.RemoveAt(0);
                    }

                    Properties.Settings.Default.TestDevicesList.Add(deviceComboBox.Text);
                    Properties.Settings.Default.Save();

                    deviceComboBox.Items.Add(deviceComboBox.Text);
                }

                descriptionLabel.Text = string.Empty;
                device = deviceComboBox.Text;

                // The UI switches to the progress state before scheduling. Only the waiting moves
                // off the UI thread; scheduling itself still blocks it.
                ShowTestProcessUI();
                ScheduleTestJob();

                testThread = new Thread(StartTest);
                testThread.Start();
            }
        }

        /// <summary>
        /// Builds a stored or a discovery item depending on the Store checkbox and hands it to the
        /// callback. The dialog closes with OK only when the callback returns true; otherwise it
        /// stays open.
        /// </summary>
        private void SaveButtonClick(object sender, EventArgs e)
        {
            if (_currentDetailsControll.IsCredentialValid())
            {
                UiCredentialItem uiCredentialItem = storeCredentialsCheckBox.Checked
                    ? new UiStoredCredentialItem()
                    : new UiDiscoveryCredentialItem();
                uiCredentialItem.IsStoredCredential = storeCredentialsCheckBox.Checked;
                uiCredentialItem.IsAutomaticallyUsed = autoUseCheckBox.Checked;
                uiCredentialItem.Item = _currentDetailsControll.GetCredentialDetails();
                // Overwrites any Description the details control returned.
                uiCredentialItem.Item.Description = autoUseCheckBox.Checked ? AutomaticallyUsedCredential : string.Empty;
                uiCredentialItem.CredentialName = uiCredentialItem.Item.Name;

                if (_saveFunc(uiCredentialItem))
                    DialogResult = DialogResult.OK;
            }
        }

        private void CancelButtonClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Unchecking Store also clears and disables auto-use. Checking it enables auto-use but
        /// leaves it unchecked.
        /// </summary>
        private void StoreCredentialsCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            var checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                autoUseCheckBox.Checked = autoUseCheckBox.Checked && checkBox.Checked;
                autoUseCheckBox.Enabled = checkBox.Checked;
            }
        }

        /// <summary>
        /// Grows or shrinks the form and the test row by the change in label height. For example,
        /// if the label goes from 13 to 26 pixels, both grow by 13. The first resize measures from
        /// the 0 baseline set in TestInitialization.
        /// </summary>
        private void DescriptionLabelResize(object sender, EventArgs e)
        {
            var sizeDelta = descriptionLabel.Height - _prevDescriptionLabelSize.Height;
            Height += sizeDelta;
            tableLayoutPanel1.RowStyles[1].Height += sizeDelta;
            _prevDescriptionLabelSize = descriptionLabel.Size;
        }

        /// <summary>
        /// Showing the 16-pixel icon adds 16 to the form and to row 1, taking it from 67 to 83;
        /// hiding it subtracts the same amount.
        /// </summary>
        private void TestPictureBoxVisibleChanged(object sender, EventArgs e)
        {
            var sizeDelta = testPictureBox.Visible ? testPictureBox.Height : -testPictureBox.Height;
            Height += sizeDelta;
            tableLayoutPanel1.RowStyles[1].Height += sizeDelta;
        }
    }
}
