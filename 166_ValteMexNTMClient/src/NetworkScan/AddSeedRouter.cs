/*
 * Dialog that takes a seed device host name or IP address and schedules a one-shot job on the
 * local job engine that looks for subnets through that device. It returns the found subnets in
 * Subnets with DialogResult OK. The add click validates the input, serializes the job
 * configuration with the SNMP credentials, schedules the job and hands its GUID to a background
 * thread that polls the job status. When the poll ends, JobFinished runs on that thread, which
 * fetches and deserializes the result and then either stores the subnets or shows an error and
 * keeps the dialog open. jobGuid, isFailed and isCanceled are shared between the UI thread and the
 * polling thread, and the wait event makes closing the form wait for result handling to end.
 */
using ValteMex.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.Properties;
using Resources = ValteMex.NTM.Client.Properties.Resources;
using ValteMex.NTM.Client.ServiceReferences;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.BusinessLayer.Jobs;
using ValteMex.NTM.BusinessLayer.Models;
using ValteMex.NTM.JobSchedulingService.Contract;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.NTM.JobSchedulingService.Contract.Enums;

namespace ValteMex.NTM.Client.NetworkScan
{
	public class AddSeedRouter : Form
	{
        /// <summary>
        /// Credentials given by the caller; the same list instance is assigned to each job
        /// configuration built in AddBtClick.
        /// </summary>
        private readonly List<SnmpCredentials> listSnmpCredentials;
	    /// <summary>
	    /// GUID returned by ScheduleJob; read later by the polling thread, by GetJobResults and by
	    /// the cancel path in AddSeedRouterFormClosing.
	    /// </summary>
	    private Guid jobGuid;
	    /// <summary>
	    /// Written by the polling thread when the job ends as Failed or a service call throws;
	    /// OnJobFinished reads it to choose between the error message and fetching results.
	    /// </summary>
	    private bool isFailed;
		public List<Subnet> Subnets { get; private set; }
	    /// <summary>
	    /// Kept up to date by the HandleCreated and HandleDestroyed handlers; background code calls
	    /// Invoke only while it is true, because Invoke needs a window handle.
	    /// </summary>
	    private bool isWindowHandleAvaliable;
	    /// <summary>
	    /// Set on cancel so that a job ending afterwards does not have its results fetched.
	    /// </summary>
	    private bool isCanceled;
	    private Thread pollingThread;
        /// <summary>
        /// Raised from the polling thread, so OnJobFinished and everything it calls run off the UI
        /// thread.
        /// </summary>
        private event EventHandler JobFinished;
        /// <summary>
        /// Starts unsignaled and is set only in the finally block of GetJobResults;
        /// AddSeedRouterFormClosing blocks on it for any close that is not a cancel.
        /// </summary>
        private readonly ManualResetEvent wait = new ManualResetEvent(false);

        #region constructors

        public AddSeedRouter(List<SnmpCredentials> listSnmpCredentials)
	    {
            HandleCreated += (sender, args) => isWindowHandleAvaliable = true;
            HandleDestroyed += (sender, args) => isWindowHandleAvaliable = false;
	        JobFinished += OnJobFinished;
            InitializeComponent();
            this.listSnmpCredentials = listSnmpCredentials;
		}

		#endregion

		#region private methods

		

		/// <summary>
		/// Idle look: hides the progress label and spinner and unlocks the input; it leaves the
		/// error label alone, so an error shown earlier stays visible.
		/// </summary>
		private void FormDefaultState()
		{
			this.progressLab.Visible = false;
			this.progressPictureBox.Visible = false;
			this.addBt.Enabled = true;
			this.seedRouterTb.Enabled = true;
		}

		/// <summary>
		/// Search look while a job runs: shows progress, locks the input and hides any earlier
		/// error.
		/// </summary>
		private void FormSearchState()
		{
            this.progressLab.Visible = true;
            this.progressPictureBox.Visible = true;
            this.addBt.Enabled = false;
			this.seedRouterTb.Enabled = false;
			this.errorLab.Visible = false;
		}

        #endregion

        #region event handlers

        private static readonly Log Log = new Log();

        /// <summary>
        /// Validates the input, builds and schedules the seed job, then starts polling. Both the
        /// error path and the success path reset DialogResult to None, overriding the OK the add
        /// button carries from the designer, so the dialog stays open.
        /// </summary>
        private void AddBtClick(object sender, EventArgs e)
		{
            // Input passes if it is a host name, an IPv6 address or an IPv4 address; an empty box
            // fails before any validator runs.
            if (String.IsNullOrEmpty(this.seedRouterTb.Text) ||
                (!ValidationHelper.ValidateHostName(this.seedRouterTb.Text) && !ValidationHelper.ValidateIPv6(this.seedRouterTb.Text) &&
                !ValidationHelper.ValidateIPv4(this.seedRouterTb.Text)))
            {
                this.errorLab.Visible = true;
                this.errorLab.Text = Resources.LSGUICODE_VB0_93;
                this.DialogResult = DialogResult.None;
                return;
            }
			FormSearchState();

            StringBuilder configBuilder = new StringBuilder();
            // The credential from ExtractCredentials is attached to the job later, inside the
            // service client block, where it is encrypted.
            var config = new SeedRouterJobConfiguration
                { Credentials = this.listSnmpCredentials, Router = this.seedRouterTb.Text };
            var jobCredential = config.ExtractCredentials();
            configBuilder.Append(SerializationHelper.ToXmlString(config));

            // Timeout comes from the NTMSeedJobTimeout setting in milliseconds; with no setting it
            // is 300000 ms, that is 5 minutes, while results are kept for 30 minutes. The job
            // targets the local host, and Use64Bit is true when AlwaysUseSWJobEngineWorker2x64 is
            // not set.
            JobEngine.JobDescription job = new JobEngine.JobDescription
            {
                TypeName = typeof(SeedRouterJob).AssemblyQualifiedName,
                JobNamespace = typeof(SeedRouterJob).Namespace,
                JobDetailConfiguration = configBuilder.ToString(),
                ResultTTL = TimeSpan.FromMinutes(30),
                Timeout = TimeSpan.FromMilliseconds(ConfigReader.ReadConfiguration("NTMSeedJobTimeout", int.Parse, 300000)),
                TargetNode = new JobEngine.HostAddress("127.0.0.1", JobEngine.AddressType.DnsHostName),
                Use64Bit = ConfigReader.ReadConfiguration("AlwaysUseSWJobEngineWorker2x64", bool.Parse, true)
            };

            // One-shot job with zero initial wait, so it runs once, right after scheduling.
            var scheduledJob = new JobEngine.ScheduledJob
            {
				InitialWait = TimeSpan.Zero,
				State = "SeedRouterJob",
				IsOneShot = true,
				Job = job
			};

            using (var client = new SchedulingSvcClient())
            {
                // The RSA key is built from the public key of the same service that then receives
                // the job.
                scheduledJob.Job.Credential = new JobEngine.Credential(jobCredential, CryptographyHelper.GetRSA(client.GetPublicKey()));

                this.jobGuid = client.ScheduleJob(scheduledJob);
            }
			// Without this reset the click would close the dialog with OK before any result
			// exists.
			this.DialogResult = DialogResult.None;
			StartPoll(this.jobGuid);
		}

		/// <summary>
		/// Hides the error as soon as the user interacts with the text box.
		/// </summary>
		private void SeedRouterTbTextChanged(object sender, EventArgs e)
		{
			this.errorLab.Visible = false;
		}

        /// <summary>
        /// Last step of a search. A null or empty list shows the not-found error, marshalled to the
        /// UI thread when needed, and keeps the dialog open; otherwise the list goes into Subnets
        /// and DialogResult becomes OK, which closes a modal dialog.
        /// </summary>
        private void CompleteCheck(List<Subnet> subnets)
		{
            if (subnets == null || subnets.Count == 0)
            {
                if (!this.errorLab.InvokeRequired)
                {
                    this.errorLab.Visible = true;
                    this.errorLab.Text = Resources.LSGUICODE_VB0_94;
                }
                else
                {
                    // With no window handle Invoke cannot run, so the message is skipped.
                    if (isWindowHandleAvaliable)
                    {
                        Invoke(new Action(() =>
                        {
                            this.errorLab.Visible = true;
                            this.errorLab.Text = Resources.LSGUICODE_VB0_94;
                        }));
                    }
                }
                this.DialogResult = DialogResult.None;
				return;
			}
			Subnets = subnets;
			DialogResult = DialogResult.OK;
		}

        /// <summary>
        /// A failed job goes straight to the not-found message; otherwise results are fetched
        /// unless the user has canceled.
        /// </summary>
        void OnJobFinished(object sender, EventArgs eventArgs)
        {
            if (isFailed)
            {
                CompleteCheck(null);
                return;
            }

            if(!isCanceled)
                GetJobResults();
        }

        /// <summary>
        /// Polls on a new thread so the UI stays responsive. The thread raises JobFinished once,
        /// after the job finishes or fails, or after a service call throws a
        /// CommunicationException.
        /// </summary>
        private void StartPoll(Guid jobId)
        {
            pollingThread = new Thread(() =>
            {
                try
                {
                    using (var svc = new SchedulingSvcClient())
                    {
                        JobStatus status = JobStatus.Pending;
                        // Checks once per second until Finished or Failed, so the first status request
                        // happens after one second.
                        while (status != JobStatus.Finished && status != JobStatus.Failed)
                        {
                            Thread.Sleep(1000);
                            status = svc.GetJobStatus(jobId);
                        }
                        // Cleared first, so a value left from an earlier search cannot mark this
                        // job as failed.
                        this.isFailed = false;
                        // Status is read again here. A failed job is removed from the service and
                        // the inputs are restored before JobFinished is raised.
                        if (JobStatus.Failed == svc.GetJobStatus(jobId))
                        {
							svc.RemoveJobs(new [] { jobId });
                            this.isFailed = true;

                            // FormDefaultState touches controls, so from this thread it runs
                            // through Invoke.
                            if (this.progressLab.InvokeRequired)
                            {
                                if (isWindowHandleAvaliable)
                                {
                                    Invoke(new Action(() => FormDefaultState()));
                                }
                            }
                            else
							{
                                FormDefaultState();
							}
                        }
                        // Raised for both outcomes; OnJobFinished uses isFailed to tell them
                        // apart.
                        this.JobFinished(this, null);
                    }
                }
                catch (CommunicationException)
                {
                    // A failed service call, such as a lost connection (logged by the client),
                    // ends the poll as a failed job does.
                    this.isFailed = true;
                    if (this.progressLab.InvokeRequired)
                    {
                        if (isWindowHandleAvaliable)
                        {
                            Invoke(new Action(() => FormDefaultState()));
                        }
                    }
                    else
                    {
                        FormDefaultState();
                    }
                    this.JobFinished(this, null);
                }
            });

			pollingThread.Start();
        }

        /// <summary>
        /// Reads the job result from the scheduling service, deserializes it with
        /// DataContractSerializer into a SeedRouterJobResult and passes it to GetResult. A missing
        /// result becomes a new SeedRouterJobResult, so CompleteCheck still decides what to show.
        /// Cast, argument and serialization errors are logged and shown in a message box. The
        /// finally block sets the wait event whatever happens inside the try, which lets a pending
        /// close go on.
        /// </summary>
        private void GetJobResults()
        {
            using (var svc = new SchedulingSvcClient())
            {
                try
                {
                  
					ScheduledJobResultBase localJobResult = svc.GetJobResult(this.jobGuid, true);
					SeedRouterJobResult scheduledJobLocalResult;
					if (localJobResult != null)
					{
                        var bf = new DataContractSerializer(typeof(SeedRouterJobResult));
						using (var stream = localJobResult.GetJobResults())
						{
                            scheduledJobLocalResult = bf.ReadObject(stream) as SeedRouterJobResult;
						}
						// The as-cast gives null for any other type; throwing here sends that case
						// to the InvalidCastException handler below.
						if (scheduledJobLocalResult == null)
						{
							throw new InvalidCastException("Cannot cast job result.");
						}
					}
					else
					{
						scheduledJobLocalResult = new SeedRouterJobResult();
					}
                    this.GetResult(scheduledJobLocalResult);
                }
                catch (InvalidCastException ex)
                {
                    Log.Error("Cannot cast job result.", ex);
                    MessageBox.Show(Resources.LSGUICODE_VB0_7, Resources.LSGUICODE_VB0_8, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (ArgumentException ex)
                {
                    Log.Error("Cannot process job result.", ex);
                    MessageBox.Show(Resources.LSGUICODE_VB0_7, Resources.LSGUICODE_VB0_8, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (SerializationException ex)
                {
                    Log.Error("Failed to deserialize job result.", ex);
                    MessageBox.Show(Resources.LSGUICODE_VB0_7, Resources.LSGUICODE_VB0_8, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
				finally
				{
					this.wait.Set();
				}
			}
        }

        /// <summary>
        /// Restores the idle form on the UI thread, then hands the subnet list to CompleteCheck.
        /// </summary>
        private void GetResult(SeedRouterJobResult scheduledJobLocalResult)
        {
            if (this.progressLab.InvokeRequired)
            {
                if (isWindowHandleAvaliable)
                {
                    Invoke(new Action(() => FormDefaultState()));
                }
            }
            else
            {
                FormDefaultState();
            }
            CompleteCheck(scheduledJobLocalResult.Subnets);
        }


		/// <summary>
		/// Locks the input while the progress label is visible and unlocks it when the label is
		/// hidden.
		/// </summary>
		private void ProgressLabVisibleChanged(object sender, EventArgs e)
		{
			bool visible = ((Label)sender).Visible;
			this.addBt.Enabled = !visible;
			this.seedRouterTb.Enabled = !visible;
		}

		/// <summary>
		/// Closing runs AddSeedRouterFormClosing, which cancels the job only when DialogResult is
		/// Cancel.
		/// </summary>
		private void CancelBtClick(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// A close whose DialogResult is not Cancel blocks the UI thread on wait until
		/// GetJobResults has finished. A cancel sets isCanceled before it cancels the job through
		/// the service, so a poll that ends later skips fetching results.
		/// </summary>
		private void AddSeedRouterFormClosing(object sender, FormClosingEventArgs e)
		{
            if (DialogResult != DialogResult.Cancel)
            {
                wait.WaitOne();
                return;
            }
            isCanceled = true;
			JobCancellationHelper canceller = new JobCancellationHelper();
			
            using (var svc = new SchedulingSvcClient())
            {
				canceller.Cancel(svc, null, this.jobGuid, 0, 0, false, false);
            }
			
			this.errorLab.Visible = false;
			Log.DebugFormat("Job {0} canceled by user", jobGuid);
		}

		#endregion

        #region Auto-generated code
        /// <summary>
        /// Designer container that Dispose releases.
        /// </summary>
        private IContainer components;

        private TableLayoutPanel basePanel;
        private Label errorLab;
        private Label subnetAddressLab;
        private TextBox seedRouterTb;
        private Label tipLab;
        private TableLayoutPanel buttonsPanel;
        private Button addBt;
        private Button cancelBt;
        private Label progressLab;
        private UserControls.CustomExpander customExpander;
        private PictureBox progressPictureBox;
        #endregion

        #region Auto-generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            var resources = new ComponentResourceManager(typeof(AddSeedRouter));
            this.basePanel = new TableLayoutPanel();
            this.subnetAddressLab = new Label();
            this.buttonsPanel = new TableLayoutPanel();
            this.addBt = new Button();
            this.cancelBt = new Button();
            this.seedRouterTb = new TextBox();
            this.errorLab = new Label();
            this.tipLab = new Label();
            this.progressLab = new Label();
            this.progressPictureBox = new PictureBox();
            this.customExpander = new UserControls.CustomExpander();
            this.basePanel.SuspendLayout();
            this.buttonsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.progressPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // basePanel
            // 
            resources.ApplyResources(this.basePanel, "basePanel");
            this.basePanel.Controls.Add(this.customExpander, 0, 4);
            this.basePanel.Controls.Add(this.subnetAddressLab, 0, 0);
            this.basePanel.Controls.Add(this.buttonsPanel, 0, 5);
            this.basePanel.Controls.Add(this.seedRouterTb, 0, 1);
            this.basePanel.Controls.Add(this.errorLab, 0, 3);
            this.basePanel.Name = "basePanel";
            // 
            // subnetAddressLab
            // 
            resources.ApplyResources(this.subnetAddressLab, "subnetAddressLab");
            this.subnetAddressLab.Name = "subnetAddressLab";
            // 
            // buttonsPanel
            // 
            resources.ApplyResources(this.buttonsPanel, "buttonsPanel");
            this.buttonsPanel.Controls.Add(this.addBt, 0, 0);
            this.buttonsPanel.Controls.Add(this.cancelBt, 1, 0);
            this.buttonsPanel.Name = "buttonsPanel";
            // 
            // addBt
            // 
            resources.ApplyResources(this.addBt, "addBt");
            this.addBt.DialogResult = DialogResult.OK;
            this.addBt.Name = "addBt";
            this.addBt.UseVisualStyleBackColor = true;
            this.addBt.Click += new EventHandler(this.AddBtClick);
            // 
            // cancelBt
            // 
            resources.ApplyResources(this.cancelBt, "cancelBt");
            this.cancelBt.Name = "cancelBt";
            this.cancelBt.UseVisualStyleBackColor = true;
            this.cancelBt.Click += new EventHandler(this.CancelBtClick);
            // 
            // seedRouterTb
            // 
            resources.ApplyResources(this.seedRouterTb, "seedRouterTb");
            this.seedRouterTb.Name = "seedRouterTb";
            this.seedRouterTb.Click += new EventHandler(this.SeedRouterTbTextChanged);
            // 
            // errorLab
            // 
            resources.ApplyResources(this.errorLab, "errorLab");
            this.errorLab.ForeColor = Color.Red;
            this.errorLab.Name = "errorLab";
            // 
            // tipLab
            // 
            resources.ApplyResources(this.tipLab, "tipLab");
            this.tipLab.ForeColor = SystemColors.GrayText;
            this.tipLab.Name = "tipLab";
            // 
            // progressLab
            // 
            resources.ApplyResources(this.progressLab, "progressLab");
            this.progressLab.BackColor = Color.Transparent;
            this.progressLab.Name = "progressLab";
            // 
            // progressPictureBox
            // 
            this.progressPictureBox.Image = Properties.Resources.loading_gen_16x16;
            resources.ApplyResources(this.progressPictureBox, "progressPictureBox");
            this.progressPictureBox.Name = "progressPictureBox";
            this.progressPictureBox.TabStop = false;
            // 
            // customExpander
            // 
            resources.ApplyResources(this.customExpander, "customExpander");
            this.customExpander.BackColor = SystemColors.Control;
            this.customExpander.Body = resources.GetString("customExpander.Body");
            this.customExpander.Header = "What is Seed Device?";
            this.customExpander.Name = "customExpander";
            // 
            // AddSeedRouter
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.progressPictureBox);
            this.Controls.Add(this.progressLab);
            this.Controls.Add(this.tipLab);
            this.Controls.Add(this.basePanel);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddSeedRouter";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.FormClosing += new FormClosingEventHandler(this.AddSeedRouterFormClosing);
            this.basePanel.ResumeLayout(false);
            this.basePanel.PerformLayout();
            this.buttonsPanel.ResumeLayout(false);
            this.buttonsPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.progressPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
