/*
 * Shows the progress of a scheduled network scan job and collects its result. Once the form is
 * shown, a background thread polls the scheduling service for new progress records, sleeping 100
 * ms between rounds, until the job status is Failed or Finished. The first record of each batch is
 * read as discovery progress, then as polling progress, and otherwise as a plain stage change; the
 * matching label, icon and progress bar updates are marshalled to the UI thread with Invoke. A
 * close request while the job runs becomes a cancellation: the first close is refused and a
 * separate thread asks the service to cancel, then closes the form itself. Flags shared by the UI,
 * polling and cancellation threads decide whether UI updates and closing may proceed, and a
 * successful result is left in ScheduledJobResult for the caller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
using ValteMex.Logging;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Client.ServiceReferences;
using ValteMex.NTM.Common.Enums.Merging;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Discovery.Models;
using ValteMex.NTM.Pollers;
using ValteMex.Orion.Common;

namespace ValteMex.NTM.Client.NetworkScan
{
    using JobSchedulingServiceContract = JobSchedulingService.Contract;
    using ValteMex.NTM.JobSchedulingService.Contract.Enums;

    public sealed partial class ScanProgressDialog : Form
    {
        private static readonly Log Log = new Log();

        /// <summary>
        /// Fixed at construction and used for polling, for cancellation and for fetching the
        /// result.
        /// </summary>
        private readonly Guid _trackedJobId;
        /// <summary>
        /// Any value other than Undefined makes GetJobResults request converted discovery results.
        /// </summary>
        private readonly DiscoverySavingMode _discoverySavingMode;

        /// <summary>
        /// Set on the UI thread by the first close attempt while the job runs, so that a second
        /// attempt never starts another cancellation thread.
        /// </summary>
        private volatile bool _isCancelTriggered;
        /// <summary>
        /// Set by the cancellation thread once the service call returns; until then every further
        /// close attempt is refused.
        /// </summary>
        private volatile bool _isCloseAllowed;
        /// <summary>
        /// Set first thing on the cancellation thread; the progress handlers then stop touching the
        /// UI, and JobFinished skips result retrieval and closing.
        /// </summary>
        private volatile bool _isCanceled;
        /// <summary>
        /// Once true, FormClosing no longer blocks a close.
        /// </summary>
        private volatile bool _isFinished;
        /// <summary>
        /// Written and read only on the polling thread, when the final job status is Failed.
        /// </summary>
        private bool _isFailed;
        private Thread _pollingThread;
        /// <summary>
        /// Tracks whether the window handle exists, because Invoke needs one; every cross-thread
        /// update checks it first.
        /// </summary>
        private bool _isHandleAvailable;

        /// <summary>
        /// FormClosing calls Invoke on both callbacks directly, so the owner must set them before a
        /// cancellation can happen.
        /// </summary>
        public Action UpdateStatusBarInCancellationTime { get; set; }
        public Action UpdateStatusBarAfterCancellation  { get; set; }
        /// <summary>
        /// Filled only after GetJobResult returns a result of this type; this class leaves it unset
        /// after a failure, a cancellation or an error while fetching.
        /// </summary>
        public JobSchedulingServiceContract.ScheduledJobLocalResult ScheduledJobResult { get; set; }

        /// <summary>
        /// The order matters: RefreshScanStep marks the current step with an arrow and every
        /// earlier step with a check icon.
        /// </summary>
        private enum NetworkScanStep
        {
            NetworkDiscovery,
            TopologyPolling,
            Calculation,
        }

        public ScanProgressDialog(
            Guid jobId,
            ScanType scanType,
            DiscoverySavingMode discoverySavingMode)
        {
            // Subscribed before InitializeComponent so the flag follows the handle from the moment
            // it is created.
            HandleCreated += (sender, args) => { _isHandleAvailable = true; };
            HandleDestroyed += (sender, args) => { _isHandleAvailable = false; };
            InitializeComponent();

            // A Rescan gets one title resource; every other scan type gets the other.
            Text = scanType.Equals(ScanType.Rescan) ? Resources.LSGUICODE_AK0_20 : Resources.LSGUICODE_AK0_19;
            _trackedJobId = jobId;
            _discoverySavingMode = discoverySavingMode;
            // The 0 to 100 range matches the percentages that polling progress reports.
            progressBar.Minimum = 0;
            progressBar.Maximum = 100;
            labelNodesDiscovered.Text = string.Empty;
            labelRequestsMade.Text = string.Empty;
            RefreshScanStep(NetworkScanStep.NetworkDiscovery);
            // Falls back to the "wizard" image; if neither resource exists, the form keeps its
            // default icon.
            var iconBitmap = (Bitmap)(Resources.ResourceManager.GetObject("newNetworkScan") ?? Resources.ResourceManager.GetObject("wizard"));
            if (iconBitmap != null)
            {
                Icon = Icon.FromHandle(iconBitmap.GetHicon());
            }
        }

        /// <summary>
        /// Polling starts only once the form is shown, so the handle already exists for the polling
        /// thread's Invoke calls.
        /// </summary>
        private void ScanProgressDialogShown(object sender, EventArgs e)
        {
            StartPoll(_trackedJobId);
        }

        /// <summary>
        /// Goes through FormClosing, which turns a close into a cancellation while the job still
        /// runs.
        /// </summary>
        private void CancleBtnClick(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// States: job unfinished and no cancel yet starts a cancellation and refuses the close;
        /// cancel running but not allowed refuses again; finished or allowed lets the close
        /// through.
        /// </summary>
        private void ScanProgressDialogFormClosing(object sender, FormClosingEventArgs e)
        {
            if (!_isFinished)
            {
                if (!_isCancelTriggered)
                {
                    e.Cancel = true;
                    _isCancelTriggered = true;
                    // Runs on the UI thread here, so the Invoke inside completes synchronously.
                    StopProgressBar();
                    UpdateStatusBarInCancellationTime.Invoke();

                    // The blocking cancel call runs off the UI thread, and all UI changes go
                    // through SafeInvoke.
                    var cancellationThread = new Thread(() =>
                    {
                        // Set before anything else so progress records that arrive during
                        // cancellation no longer overwrite the labels.
                        _isCanceled = true;
                        SafeInvoke(() =>
                        {
                            cancelBtn.Enabled = false;
                        });
                        Log.DebugFormat("Job {0} canceled by user", _trackedJobId);
                        SafeInvoke(() =>
                        {
                            RefreshLabels(Resources.LSGUICODE_VB0_3, null);
                        });

                        using (var client = new SchedulingSvcClient())
                        {
                            var cancellationHelper = new JobCancellationHelper();
                            const int defaultCancelRetries = 1;
                            const int defaultCancelTimeout = 60 * 1000; // 1 minute
                            // Both values are parsed with int.Parse, with defaults of 1 retry and
                            // 60000 ms.
                            int cancelRetries = ConfigReader.ReadConfiguration("NtmCancelRetries", int.Parse, defaultCancelRetries);
                            int cancelTimeout = ConfigReader.ReadConfiguration("NtmCancelTimeout", int.Parse, defaultCancelTimeout);
                            cancellationHelper.Cancel(client, null, _trackedJobId, 
                                cancelRetries, 
                                cancelTimeout,
                                true,
                                false);
                        }

                        // Both flags are set before Close, so the re-entered FormClosing passes
                        // its checks and fires UpdateStatusBarAfterCancellation; if the handle is
                        // gone, no close happens.
                        SafeInvoke(() =>
                        {
                            _isCloseAllowed = true;
                            _isFinished = true;
                            Close();
                        });
                    });

                    cancellationThread.Start();
                }
                else if (!_isCloseAllowed)
                {
                    // Waiting for cancellation result
                    e.Cancel = true;
                }
            }

            // True only for the close issued by the cancellation thread: on the first attempt
            // _isCloseAllowed is still false, so the callback is skipped.
            if (_isCancelTriggered && _isCloseAllowed)
            {
                UpdateStatusBarAfterCancellation.Invoke();
            }

        }

        /// <summary>
        /// records counts the progress records received so far and is sent as an offset, so each
        /// call returns only newer ones: after 3 records, the next request starts at 3.
        /// </summary>
        private void StartPoll(Guid jobId)
        {
            _pollingThread = new Thread(() =>
            {
                using (var client = new SchedulingSvcClient())
                {
                    int records = 0;
                    var status = JobStatus.Running;
                    // status starts as Running so at least one round always runs.
                    while (status != JobStatus.Failed && status != JobStatus.Finished)
                    {
                        var progressRecordList = new List<string>();
                        // A service fault leaves the list empty and records unchanged, so the same
                        // records are asked for again in the next round.
                        try
                        {
                            progressRecordList = client.GetJobProgressRecords(jobId, records).ToList();
                            records = records + progressRecordList.Count;
                        }
                        catch (FaultException<JobSchedulingServiceContract.Faults.NTMJobsFault> e)
                        {
                            Log.Error("Cannot retrieve job progress.", e);
                        }

                        if (progressRecordList.Count != 0)
                        {
                            UpdateUiWithProgress(progressRecordList);
                        }

                        Thread.Sleep(100);

                        status = client.GetJobStatus(jobId);
                    }

                    // The status is queried once more instead of reusing the value that ended the
                    // loop.
                    if (JobStatus.Failed == client.GetJobStatus(jobId))
                    {
                        _isFailed = true;
                    }

                    JobFinished();
                }
            });
            _pollingThread.Start();
        }

        /// <summary>
        /// The caller passes only non-empty lists; records after the first are counted in the
        /// offset but never displayed.
        /// </summary>
        private void UpdateUiWithProgress(IList<string> serializedRecords)
        {
            //the first record contains discovery progress info
            HandleDiscoveryProgress(serializedRecords[0]);
        }

        /// <summary>
        /// Must run on the UI thread; null becomes an empty label and Refresh repaints at once.
        /// </summary>
        private void RefreshLabels(string requestsmade, string nodesDiscovered)
        {
            labelNodesDiscovered.Text = nodesDiscovered ?? string.Empty;
            labelRequestsMade.Text = requestsmade ?? string.Empty;
            Refresh();
        }

        /// <summary>
        /// pollingPercentage is used only in the TopologyPolling label text.
        /// </summary>
        private void RefreshScanStep(NetworkScanStep step, int pollingPercentage = 0)
        {
            switch (step)
            {
                case NetworkScanStep.NetworkDiscovery:
                    labelNodesDiscovery.Text = Resources.LSGUICODE_PH0_2;
                    labelTopologyPolling.Text = Resources.LSGUICODE_PH0_5;
                    labelCalculation.Text = Resources.LSGUICODE_PH0_4;

                    pictureNodesDiscovery.Image = Resources.arrow_icon_8x9;
                    pictureTopologyPolling.Image = null;
                    pictureCalculation.Image = null;
                    break;
                case NetworkScanStep.TopologyPolling:
                    labelNodesDiscovery.Text = Resources.LSGUICODE_PH0_2;
                    labelTopologyPolling.Text = string.Format(Resources.LSGUICODE_PH0_3, pollingPercentage);
                    labelCalculation.Text = Resources.LSGUICODE_PH0_4;

                    pictureNodesDiscovery.Image = Resources.check_icon9x9;
                    pictureTopologyPolling.Image = Resources.arrow_icon_8x9;
                    pictureCalculation.Image = null;
                    break;
                case NetworkScanStep.Calculation:
                    labelNodesDiscovery.Text = Resources.LSGUICODE_PH0_2;
                    labelTopologyPolling.Text = Resources.LSGUICODE_PH0_5;
                    labelCalculation.Text = Resources.LSGUICODE_PH0_4;

                    pictureNodesDiscovery.Image = Resources.check_icon9x9;
                    pictureTopologyPolling.Image = Resources.check_icon9x9;
                    pictureCalculation.Image = Resources.arrow_icon_8x9;
                    break;
            }
        }

        /// <summary>
        /// Must run on the UI thread, with percents in the bar's 0 to 100 range.
        /// </summary>
        private void UpdatedProgressBar(ProgressBarStyle style, int percents)
        {
            progressBar.Style = style;
            progressBar.Value = percents;
        }

        /// <summary>
        /// Last fallback: any record that parses as neither discovery nor polling progress switches
        /// to the Calculation step with a marquee bar.
        /// </summary>
        private void HandleSimpleStringProgress()
        {
            if (_isCanceled || _isFailed || !_isHandleAvailable)
            {
                return;
            }
                
            Invoke(new Action(() =>
                               {
                                   progressBar.Style = ProgressBarStyle.Marquee;
                               }));

            Invoke(new Action(() =>
                              {
                                  RefreshScanStep(NetworkScanStep.Calculation);
                              }));
        }

        /// <summary>
        /// The catch-all also catches exceptions thrown inside Invoke, and such a failure likewise
        /// falls through to HandleSimpleStringProgress.
        /// </summary>
        private void HandlePollingProgress(string serializedRecord)
        {
            PollingJobProgress pollingProgress;
            try
            {
                // In case of polling engine progress reporting started, we change progress screen a little bit
                pollingProgress = SerializationHelper.FromXmlString<PollingJobProgress>(serializedRecord);
                // Parsing happens before this check, so a record read after cancellation or after
                // the handle is gone is parsed but not shown.
                if (_isCanceled || _isFailed || !_isHandleAvailable)
                {
                    return;
                }

                Invoke(new Action(() =>
                                   {
                                       // Polling progress is defined in percents
                                       UpdatedProgressBar(ProgressBarStyle.Continuous, pollingProgress.PercentsDone);
                                   }));

                Invoke(new Action(() =>
                                   {
                                       RefreshScanStep(NetworkScanStep.TopologyPolling, pollingProgress.PercentsDone);
                                   }));

            }
            catch
            {
                // Record does not any progress stage:
                HandleSimpleStringProgress();
                return;
            }

        }

        /// <summary>
        /// First link of the parsing chain: if deserialization, formatting or either Invoke throws,
        /// the same record is tried as polling progress.
        /// </summary>
        private void HandleDiscoveryProgress(string serializedRecord)
        {
            try
            {
                DiscoveryJobProgress discoveryProgress = SerializationHelper.FromXmlString<DiscoveryJobProgress>(serializedRecord);
                // Both texts are built before the flag check, so a formatting failure also sends
                // the record on to polling parsing.
                string requestsMade = string.Format(Resources.LSGUICODE_VB0_2, discoveryProgress.RequestsMade);
                string nodesDiscovered = discoveryProgress.ToString();
                if (_isCanceled || _isFailed || !_isHandleAvailable)
                {
                    return;
                }

                Invoke(new Action(() =>
                                   {
                                       RefreshLabels(requestsMade, nodesDiscovered);
                                   }));

                Invoke(new Action(() =>
                                   {
                                       RefreshScanStep(NetworkScanStep.NetworkDiscovery);
                                   }));

            }
            catch
            {
                // Record does not contain discovery-specific progress. Checking polling:
                HandlePollingProgress(serializedRecord);
            }
        }

        /// <summary>
        /// Runs on the polling thread. After a cancellation it only marks the job finished, and
        /// the cancellation thread performs the close.
        /// </summary>
        private void JobFinished()
        {
            // Marking the job finished here means FormClosing stops blocking a close while the
            // cancellation thread is still finishing.
            if (_isCanceled)
            {
                _isFinished = true;
                return;
            }

            if (_isFailed)
            {
                // Shown from the polling thread, so the message box has no owner window.
                MessageBox.Show(Resources.LSGUICODE_VB0_7, Resources.LSGUICODE_VB0_8, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                GetJobResults();
            }
            // Set before the Invoke so the FormClosing it triggers takes the finished path instead
            // of starting a cancellation.
            _isFinished = true;

            if (_isHandleAvailable)
            {
                Invoke(new Action(Close));
            }
        }

        /// <summary>
        /// Service faults, cast failures and argument errors are all logged and answered with the
        /// same error message box, and ScheduledJobResult is not set.
        /// </summary>
        private void GetJobResults()
        {
            using (var client = new SchedulingSvcClient())
            {
                try
                {
                    var discoveryResultsConverted = !_discoverySavingMode.Equals(DiscoverySavingMode.Undefined);
                    var result = client.GetJobResult(_trackedJobId, discoveryResultsConverted) as JobSchedulingServiceContract.ScheduledJobLocalResult;
                    // The as cast yields null both for a null result and for any other result
                    // type; throwing here routes it to the InvalidCastException handler.
                    if (result == null)
                    {
                        throw new InvalidCastException("Cannot cast job result.");
                    }

                    GetMapResult(result);
                }
                catch (FaultException<JobSchedulingServiceContract.Faults.NTMJobsFault> e)
                {
                    Log.Error("Cannot retrieve job result.", e);
                    MessageBox.Show(Resources.LSGUICODE_VB0_7, Resources.LSGUICODE_VB0_8, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (InvalidCastException e)
                {
                    Log.Error("Cannot cast job result.", e);
                    MessageBox.Show(Resources.LSGUICODE_VB0_7, Resources.LSGUICODE_VB0_8, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (ArgumentException e)
                {
                    Log.Error("Cannot process job result.", e);
                    MessageBox.Show(Resources.LSGUICODE_VB0_7, Resources.LSGUICODE_VB0_8, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void GetMapResult(JobSchedulingServiceContract.ScheduledJobLocalResult scheduledJobResult)
        {
            ScheduledJobResult = scheduledJobResult;
        }

        /// <summary>
        /// Switches the bar from marquee to a static continuous style when cancellation starts.
        /// </summary>
        private void StopProgressBar()
        {
            if (_isHandleAvailable)
            {
                Invoke(new Action(() =>
                {
                    progressBar.Style = ProgressBarStyle.Continuous;
                }));
            }
        }

        /// <summary>
        /// Skips the call instead of invoking when the handle is missing, so a cancellation that
        /// finishes after the window is destroyed ends quietly.
        /// </summary>
        private void SafeInvoke(MethodInvoker invoker)
        {
            if (_isHandleAvailable)
            {
                Invoke(invoker);
            }
        }
    }
}
