using System;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Net;
using System.Windows.Forms;

namespace ValteMex.NTM.Client.SoftwareUpdate
{
    /// <summary>
    /// Checks for a newer version of the client: the version text at the address in the
    /// UpdateCheckUrl setting is compared with this program's version. No update service is in the
    /// tree, so without the setting the check ends as a communication error.
    /// </summary>
    public class UpdateCheckForm : Form
    {
        private readonly Label messageLabel = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
        private readonly Button closeButton = new Button { Text = "Cancel", AutoSize = true, DialogResult = DialogResult.Cancel };
        private readonly BackgroundWorker worker = new BackgroundWorker { WorkerSupportsCancellation = true };
        private Version availableVersion;

        public UpdateCheckForm()
        {
            Text = "Software Update";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 100);
            Padding = new Padding(8);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(closeButton);
            Controls.Add(messageLabel);
            Controls.Add(buttons);
            CancelButton = closeButton;

            worker.DoWork += (s, e) => e.Result = CheckForUpdate();
            worker.RunWorkerCompleted += (s, e) =>
            {
                if (IsDisposed)
                    return;
                var result = e.Error != null ? UpdateCheckResult.CommunicationError : (UpdateCheckResult)e.Result;
                switch (result)
                {
                    case UpdateCheckResult.UpdateAvailable:
                        SetMode(FormMode.UpdateFound);
                        break;
                    case UpdateCheckResult.NoNewUpdateAvailable:
                        SetMode(FormMode.NoUpdate);
                        break;
                    case UpdateCheckResult.CommunicationError:
                        SetMode(FormMode.Error);
                        break;
                }
            };
            FormClosing += (s, e) => worker.CancelAsync();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            SetMode(FormMode.Checking);
            worker.RunWorkerAsync();
        }

        private void SetMode(FormMode mode)
        {
            switch (mode)
            {
                case FormMode.Checking:
                    messageLabel.Text = "Checking for updates...";
                    break;
                case FormMode.Error:
                    messageLabel.Text = "The update server could not be reached.";
                    break;
                case FormMode.NoUpdate:
                    messageLabel.Text = "You have the latest version.";
                    break;
                case FormMode.UpdateFound:
                    messageLabel.Text = string.Format("Version {0} is available.", availableVersion);
                    break;
            }
            closeButton.Text = mode == FormMode.Checking ? "Cancel" : "Close";
        }

        private UpdateCheckResult CheckForUpdate()
        {
            var url = ConfigurationManager.AppSettings["UpdateCheckUrl"];
            if (string.IsNullOrEmpty(url))
                return UpdateCheckResult.CommunicationError;
            string text;
            try
            {
                using (var client = new WebClient())
                {
                    text = client.DownloadString(url);
                }
            }
            catch (WebException)
            {
                return UpdateCheckResult.CommunicationError;
            }
            if (worker.CancellationPending)
                return UpdateCheckResult.Cancelled;
            Version version;
            if (!Version.TryParse(text.Trim(), out version))
                return UpdateCheckResult.CommunicationError;
            availableVersion = version;
            return version > GetType().Assembly.GetName().Version
                ? UpdateCheckResult.UpdateAvailable
                : UpdateCheckResult.NoNewUpdateAvailable;
        }
    }
}
