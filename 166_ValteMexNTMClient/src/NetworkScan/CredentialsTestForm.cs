using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.ServiceReferences;
using ValteMex.NTM.Common.Helpers;
using Credential = ValteMex.Orion.Core.SharedCredentials.Credential;

namespace ValteMex.NTM.Client.NetworkScan
{
    /// <summary>
    /// Tests one credential against a device typed by the user: a credentials test job is scheduled
    /// through the scheduling service and its status polled until it finishes or fails.
    /// </summary>
    public class CredentialsTestForm : Form
    {
        private readonly Credential credential;
        private readonly TextBox deviceTextBox = new TextBox { Dock = DockStyle.Top };
        private readonly Label resultLabel = new Label { Dock = DockStyle.Top, Height = 40 };
        private readonly Button testButton = new Button { Text = "Test", AutoSize = true, Enabled = false };
        private readonly Button closeButton = new Button { Text = "Close", AutoSize = true, DialogResult = DialogResult.Cancel };
        private Thread testThread;
        private Guid jobGuid;
        private volatile bool testSuccessful;

        public CredentialsTestForm(Credential credential)
        {
            this.credential = credential;
            Text = "Test Credentials";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 130);
            Padding = new Padding(8);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(closeButton);
            buttons.Controls.Add(testButton);
            Controls.Add(resultLabel);
            Controls.Add(deviceTextBox);
            Controls.Add(new Label { Dock = DockStyle.Top, Text = "IP address or host name of the device:", Height = 20 });
            Controls.Add(buttons);
            AcceptButton = testButton;
            CancelButton = closeButton;
            deviceTextBox.TextChanged += (s, e) =>
            {
                resultLabel.Text = string.Empty;
                testButton.Enabled = !string.IsNullOrEmpty(deviceTextBox.Text);
            };
            testButton.Click += TestButtonClick;
            FormClosing += (s, e) => Cancel();
        }

        private void TestButtonClick(object sender, EventArgs e)
        {
            var device = deviceTextBox.Text.Trim();
            if (!ValidationHelper.ValidateIPv4(device) && !ValidationHelper.ValidateHostName(device))
            {
                resultLabel.ForeColor = Color.Red;
                resultLabel.Text = "The device is not a valid IP address or host name.";
                return;
            }

            deviceTextBox.Enabled = testButton.Enabled = false;
            resultLabel.ForeColor = SystemColors.ControlText;
            resultLabel.Text = "Testing...";
            try
            {
                // Scheduled on the UI thread, so jobGuid is set before the polling thread starts.
                jobGuid = AddEditCredential.ScheduleTestJob(credential, device);
            }
            catch (Exception ex)
            {
                ShowResult(false, ex.Message);
                return;
            }
            testThread = new Thread(() =>
            {
                testSuccessful = AddEditCredential.WaitForTestJob(jobGuid);
                BeginInvoke(new MethodInvoker(() => ShowResult(testSuccessful, null)));
            }) { IsBackground = true };
            testThread.Start();
        }

        private void ShowResult(bool success, string error)
        {
            resultLabel.ForeColor = success ? Color.Green : Color.Red;
            resultLabel.Text = success ? "The credentials work on this device." : error ?? "The credentials failed on this device.";
            deviceTextBox.Enabled = testButton.Enabled = true;
        }

        private void Cancel()
        {
            // A test still running is stopped and its job cancelled.
            if (testThread == null || !testThread.IsAlive)
            {
                return;
            }
            testThread.Abort();
            if (jobGuid != Guid.Empty)
            {
                using (var schedulingClient = new SchedulingSvcClient())
                {
                    new JobCancellationHelper().Cancel(schedulingClient, null, jobGuid, 0, 0, false, false);
                }
            }
        }
    }
}
