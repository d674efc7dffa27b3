/*
 * Shows a fixed dialog with a marquee progress bar and a label while caller-supplied work runs in
 * the background. At run time, loading the form queues the Action on the thread pool with the
 * dialog itself as argument, so the work can report progress through LabelText, which moves reads
 * and writes onto the UI thread.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace ValteMex.NTM.Client
{
    public class WaitDialog : Form
    {
        private IContainer components;
        protected Panel containerPanel;
        protected ProgressBar progressBar1;
        protected Label label;

        public string LabelText
        {
            get
            {
                string signature = string.Empty;
                if (this.InvokeRequired)
                {
                    // Invoke blocks until the UI thread has read the text, so the captured value
                    // is set before it is returned.
                    this.Invoke(new MethodInvoker(() => signature = this.label.Text));
                }
                else
                {
                    signature = this.label.Text;
                }
                return signature;
            }

            set
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new MethodInvoker(() => this.label.Text = value));
                }
                else
                {
                    this.label.Text = value;
                }
            }
        }

        public Action<WaitDialog> Action { get; set; }

        public WaitDialog()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            // In the designer the Action check and the background start are skipped, so the form
            // opens without one.
            if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
            {
                if (this.Action == null)
                {
                    // Thrown before base.OnLoad, so the Load event is not raised.
                    throw new InvalidOperationException("Action cannot be null.");
                }

                base.OnLoad(e);

                // Queued only after base.OnLoad, so Load handlers run before the work starts.
                ThreadPool.QueueUserWorkItem(this._MapDataLoader);
            }
            else
            {
                base.OnLoad(e);
            }
        }

        void _MapDataLoader(object dummy)
        {
            this.Action.Invoke(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(WaitDialog));
            this.progressBar1 = new ProgressBar();
            this.label = new Label();
            this.containerPanel = new Panel();
            this.containerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.MarqueeAnimationSpeed = 20;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Style = ProgressBarStyle.Marquee;
            // 
            // label
            // 
            resources.ApplyResources(this.label, "label");
            this.label.Name = "label";
            // 
            // containerPanel
            // 
            this.containerPanel.Controls.Add(this.label);
            this.containerPanel.Controls.Add(this.progressBar1);
            resources.ApplyResources(this.containerPanel, "containerPanel");
            this.containerPanel.Name = "containerPanel";
            // 
            // WaitDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.containerPanel);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WaitDialog";
            this.ShowInTaskbar = false;
            this.containerPanel.ResumeLayout(false);
            this.containerPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
