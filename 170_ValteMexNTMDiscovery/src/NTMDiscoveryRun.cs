/*
 * Runs one discovery job in the background and reports its progress. Start builds the discovery
 * process from the starter's job description and plugins, subscribes to its progress events and
 * queues the work on the thread pool. Each progress event updates shared counters under a lock on
 * progressInfo and raises OnStatusChanged with a snapshot. After the process finishes, each
 * plugin's result is gathered into one DiscoveryResultBase, post-processed and stored, and then
 * WaitObject is signaled. Cancel may be called before Start or while the run is in progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ValteMex.Discovery.Detection.DetectionPhase;
using ValteMex.Discovery.Inventory.IdentificationAndInventoryPhase;
using ValteMex.Logging;
using ValteMex.NTM.Discovery.Interfaces;
using ValteMex.NTM.Discovery.Models;
using ValteMex.Orion.Core.DiscoveryPlugin;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Discovery.Contract;
using ValteMex.Orion.Discovery.Contract.Interfaces;
using ValteMex.Orion.Discovery.Framework.Interfaces;
using ValteMex.Orion.Discovery.Job;
using ValteMex.Orion.Discovery.Job.Discovery;
using ValteMex.Orion.Discovery.Job.Logging;
using ValteMex.Orion.Discovery.Contract.DiscoveryPlugin;
using ValteMex.NTM.Discovery.PluginAdapters;
using ValteMex.VIM.Common;
using ValteMex.VIM.Common.Discovery;
using ValteMex.VIM.Data;

namespace ValteMex.NTM.Discovery
{
   internal class NTMDiscoveryRun : IDiscoveryRun
   {
       private static readonly Log Log = new Log();

       public event EventHandler<DiscoveryStatusArgs> OnStatusChanged;

       /// <summary>
       /// The worker thread assigns this only after a successful run, and other threads read it,
       /// hence volatile. It stays null after a failure or a cancel.
       /// </summary>
       private volatile DiscoveryRun run;

       /// <summary>
       /// This is a manual-reset event, so once the worker sets it (or Start sets it after an early
       /// cancel), every current and later waiter is released.
       /// </summary>
       private readonly ManualResetEvent waitEvent = new ManualResetEvent(false);
       /// <summary>
       /// Phase-progress actions mutate this object, and it is also the lock for all progress
       /// state, so the counters, the last endpoints and the object itself change together.
       /// </summary>
       private readonly OrionDiscoveryJobProgressInfo progressInfo = new OrionDiscoveryJobProgressInfo();

       private IDiscoveryProcess discoveryProcess;

       private IList<DiscoveryPluginResultBase> pluginResults;
       private int activitiesCounter;
       private string lastDetectedEndpoint;
       private DiscoveredEndpoint lastDiscoveredEndpoint;

       public bool Canceled { get; private set; }

       /// <summary>
       /// May be called before Start. With no process yet, it only marks the run as finished and
       /// canceled, which makes Start signal WaitObject and return without doing any work.
       /// </summary>
       public void Cancel()
       {
           if (discoveryProcess != null)
               discoveryProcess.Cancel();

           Finished = true;
           Canceled = true;
       }

       public bool Finished { get; private set; }

       public DiscoveryRun DiscoveryResult
       {
           get { return run; }
       }

       public IList<DiscoveryPluginResultBase> PluginResults
       {
           get { return pluginResults; }
       }
       public WaitHandle WaitObject
       {
           get { return waitEvent; }
       }


       public void Start(DiscoveryJobStarter jobStarter)
       {
           // Finished without Canceled means a run has already completed on this instance.
           if (Finished && !Canceled)
               throw new InvalidOperationException("Already used.");

           if (Finished && Canceled)
           {
               waitEvent.Set();
               return;
           }

           // Both providers are invoked here, once per Start, on the caller's thread. Exceptions
           // from them or from building the process reach the caller, unlike exceptions from the
           // queued work.
           var jobDescription = jobStarter.DiscoveryJobDescriptionProvider();
           var jobContext = OrionDiscoveryJob.GetDiscoveryJobContextFromJobDescription(jobDescription);
           var plugins = jobStarter.DiscoveryPluginProvider();
           var manager = new DiscoveryManager();
           this.discoveryProcess = manager.GetDiscoveryProcess(jobContext, plugins);

            // Detection and inventory events are optional. If the process does not implement
            // IDiscoveryProgressReporter, only phase progress is reported.
            var discoveryProcessProgressReporter = discoveryProcess as IDiscoveryProgressReporter;
            if (discoveryProcessProgressReporter != null)
            {
                discoveryProcessProgressReporter.ActivityFinished += this.OnActivityFinished;
                discoveryProcessProgressReporter.EndpointDetected += this.OnEndpointDetected;
                discoveryProcessProgressReporter.EndpointInventoried += this.OnEndpointInventoried;
            }

            discoveryProcess.OnPhaseProgress += DiscoveryProcessOnPhaseProgress;

           IConfigurationManager configurationManager = manager.GetDiscoveryConfiguration(jobContext);
           var credentialManager = manager.GetDiscoveryCredentialManager(jobContext);

            // Runs on a thread-pool thread. Exceptions from the work are logged here, then the
            // finally block runs.
            ThreadPool.QueueUserWorkItem(dummy =>
            {
                try
                {
                    // Invoke blocks this worker thread until the discovery finishes or is
                    // canceled.
                    var discoveryRun = discoveryProcess.Invoke(configurationManager, credentialManager);
                    // The raw result is dumped before the cancel check, so it is logged even for a
                    // canceled run.
                    new ResultDumpLogger().DumpDiscoveryResult(discoveryRun, jobContext);
                    // A cancel during the run skips result gathering and storage. The return still
                    // passes through finally, which sets Finished, signals again and clears the
                    // subscribers.
                    if (Canceled)
                    {
                        waitEvent.Set();
                        OnStatusChanged = null;
                        return;
                    }
                    var jobResult = GetDiscoveryPluginResults(discoveryRun, jobContext, plugins);
                    // ReSharper disable UseObjectOrCollectionInitializer
                    var discoveryResult = new DiscoveryResultBase { EngineId = jobDescription.EngineId, ProfileID = jobDescription.ProfileId ?? 1 };
                    // ReSharper restore UseObjectOrCollectionInitializer
                    foreach (var result in jobResult)
                    {
                        discoveryResult.PluginResults.Add(result);
                    }

                    // All plugins work on one shared discoveryResult in provider order, so each
                    // later plugin sees the changes made by earlier ones. For each plugin,
                    // post-processing runs first, then the VIM merge into the core result (core
                    // plugin only), then storage.
                    foreach (var plugin in plugins)
                    {
                        Log.InfoFormat("Plugin name is {0}", plugin.GetType());
                        if (plugin is IBussinessLayerPostProcessing)
                        {
                            // The two adapters are invoked through their concrete types. Any other
                            // post-processor is called through the interface.
                            if (plugin is CoreDiscoveryPluginAdapter)
                                (plugin as CoreDiscoveryPluginAdapter).ProcessDiscoveryResult(discoveryResult);
                            else if (plugin is NPMDiscoveryPluginAdapter)
                                (plugin as NPMDiscoveryPluginAdapter).ProcessDiscoveryResult(discoveryResult);
                            else (plugin as IBussinessLayerPostProcessing).ProcessDiscoveryResult(discoveryResult);
                        }

                        if (plugin is CoreDiscoveryPlugin)
                            this.ProcessVimResult(discoveryResult);

                        plugin.StoreDiscoveryResult(discoveryResult);
                    }

                    // Results are published only after every plugin has stored its data, and
                    // before finally sets the event, so a caller released by WaitObject sees them.
                    // After an exception they stay null.
                    this.run = discoveryRun;
                    this.pluginResults = jobResult;
                }
                catch (Exception ex)
                {
                    // Failures are logged and swallowed. Callers only see them as Finished with a
                    // null DiscoveryResult and a null PluginResults.
                    Log.Error("Discovery run failed.", ex);
                }
                finally
                {
                    Finished = true;
                    waitEvent.Set();
                    // Clearing the event drops all subscribers, so no status reports follow
                    // completion.
                    OnStatusChanged = null;
                }
            });

       }

       /// <summary>
       /// Enriches core-plugin nodes with data from the VIM plugin result, and needs both results
       /// to be present. VIM nodes are matched to core nodes by node id; unmatched ones are logged
       /// and skipped.
       /// </summary>
       private void ProcessVimResult(DiscoveryResultBase discoveryResult)
        {
            var vimResult = discoveryResult.GetPluginResultOfType<VimDiscoveryPluginResult>();
            if (vimResult == null)
            {
                Log.Debug("Vim Result not found.");
                return;
            }
            var coreResult = discoveryResult.GetPluginResultOfType<CoreDiscoveryPluginResult>();
            if (coreResult == null)
            {
                Log.Debug("Core Result not found.");
                return;
            }

            foreach (var vimNode in vimResult.Nodes)
            {
                var vimNodeId = vimNode.NodeId;
                var coreNode = coreResult.DiscoveredNodes.FirstOrDefault(item => item.NodeID == vimNodeId);
                if (coreNode == null)
                {
                    Log.WarnFormat("Core plugin node with ID = {0} was not found", vimNodeId);
                    continue;
                }

                // Every matched node gets fixed vendor and icon values, whatever IsVMWareEsx
                // holds.
                coreNode.Vendor = "VMware Inc.";
                coreNode.VendorIcon = "6876.gif";
                // A null IsVMWareEsx leaves the machine type as discovered. True and false each
                // select a fixed machine type.
                if (vimNode.IsVMWareEsx.HasValue)
                {
                    if (vimNode.IsVMWareEsx.Value)
                    {
                        coreNode.MachineType = "VMware ESX Server";
                        // For these nodes, node-level pollers (type N, compared
                        // case-insensitively) that OrionNodeHelper rejects are removed from the
                        // core result before the core plugin stores it.
                        coreResult.DiscoveredPollers.RemoveAll(poller =>
                            poller.NetObjectID == coreNode.NodeID
                            && string.Compare(poller.NetObjectType, "N", StringComparison.OrdinalIgnoreCase) == 0
                            && OrionNodeHelper.IsInvalidPollerTypeForEsx(poller.PollerType)
                        );
                    }
                    else
                    {
                        coreNode.MachineType = "VMware vCenter Server";
                    }
                }
            }
        }

        private void OnEndpointInventoried(object sender, EndpointInventoriedEventArgs endpointInventoriedEventArgs)
        {
            // The handler is copied to a local first because the worker's finally block can set
            // OnStatusChanged to null at any moment. With no subscriber, nothing is recorded.
            var statusChanged = this.OnStatusChanged;
            if (statusChanged == null)
                return;

            // Subscribers run while the lock is held, so a slow handler delays every other
            // progress event.
            lock (this.progressInfo)
            {
                this.lastDiscoveredEndpoint = endpointInventoriedEventArgs.Endpoint;
                statusChanged(
                    null,
                    new DiscoveryStatusArgs(this.progressInfo)
                    {
                        ActivitiesFinished = this.activitiesCounter,
                        LastDetectedEndPoint = this.lastDetectedEndpoint,
                        LastInventoriedEndPoint = this.lastDiscoveredEndpoint
                    });
            }
        }

        private void OnEndpointDetected(object sender, EndpointDetectedEventArgs endpointDetectedEventArgs)
        {
            var statusChanged = this.OnStatusChanged;
            if (statusChanged == null)
                return;
            lock (this.progressInfo)
            {
                // Only the detected address changes here; the other snapshot fields keep the
                // latest values set by the other handlers.
                this.lastDetectedEndpoint = endpointDetectedEventArgs.IpAddress.ToString();
                statusChanged(
                    null,
                    new DiscoveryStatusArgs(this.progressInfo)
                    {
                        ActivitiesFinished = this.activitiesCounter,
                        LastDetectedEndPoint = this.lastDetectedEndpoint,
                        LastInventoriedEndPoint = this.lastDiscoveredEndpoint
                    });
            }
        }

        private void OnActivityFinished(object sender, EventArgs eventArgs)
        {
            var statusChanged = this.OnStatusChanged;
            if (statusChanged == null)
                return;

            lock (this.progressInfo)
            {
                // Because of the early return above, the counter only advances while a subscriber
                // is attached.
                this.activitiesCounter++;
                statusChanged(
                    null,
                    new DiscoveryStatusArgs(this.progressInfo)
                    {
                        ActivitiesFinished = this.activitiesCounter,
                        LastDetectedEndPoint = this.lastDetectedEndpoint,
                        LastInventoriedEndPoint = this.lastDiscoveredEndpoint
                    });
            }
        }

        private static IList<DiscoveryPluginResultBase> GetDiscoveryPluginResults(DiscoveryRun run, DiscoveryJobContext jobContext,
                                                  IEnumerable<IDiscoveryPlugin> plugins)
        {
            // Produces one result per plugin, in plugin order. ToList evaluates them immediately
            // on the worker thread.
            return plugins.Select(plugin => plugin.GetProfileResultFromDiscoveryRun(run, jobContext)).ToList();
        }

        void DiscoveryProcessOnPhaseProgress(object sender, PhaseProgressEventArgs e)
        {
            EventHandler<DiscoveryStatusArgs> statusChanged = OnStatusChanged;
            if (statusChanged == null)
                return;
            lock (progressInfo)
            {
                // The event carries its own update, which is applied to the shared progressInfo
                // under the lock before the snapshot is taken.
                e.ProgressAction(progressInfo);
                DiscoveryStatusArgs args = new DiscoveryStatusArgs(progressInfo) { ActivitiesFinished = activitiesCounter, LastDetectedEndPoint = lastDetectedEndpoint, LastInventoriedEndPoint = this.lastDiscoveredEndpoint };
                statusChanged(null, args);
            }
        }
   }
}
