using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using ValteMex.Logging;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Discovery.Contract;
using ValteMex.Orion.Discovery.Contract.DiscoveryPlugin;
using ValteMex.Orion.Discovery.Contract.Interfaces;
using ValteMex.Orion.Discovery.Contract.Models;
using ValteMex.Orion.Discovery.Framework.Interfaces;
using ValteMex.Discovery.Detection.DetectionPhase;
using ValteMex.Discovery.Inventory.IdentificationAndInventoryPhase;

namespace ValteMex.Discovery.Detection.DetectionPhase
{
    /// <summary>
    /// A change of the job's progress; the handler applies it to the progress it keeps.
    /// </summary>
    public class PhaseProgressEventArgs : EventArgs
    {
        public PhaseProgressEventArgs(Action<OrionDiscoveryJobProgressInfo> progressAction)
        {
            ProgressAction = progressAction;
        }

        public Action<OrionDiscoveryJobProgressInfo> ProgressAction { get; private set; }
    }

    public class EndpointDetectedEventArgs : EventArgs
    {
        public EndpointDetectedEventArgs(IPAddress ipAddress)
        {
            IpAddress = ipAddress;
        }

        public IPAddress IpAddress { get; private set; }
    }
}

namespace ValteMex.Discovery.Inventory.IdentificationAndInventoryPhase
{
    public class EndpointInventoriedEventArgs : EventArgs
    {
        public EndpointInventoriedEventArgs(DiscoveredEndpoint endpoint)
        {
            Endpoint = endpoint;
        }

        public DiscoveredEndpoint Endpoint { get; private set; }
    }
}

namespace ValteMex.Orion.Discovery.Framework.Interfaces
{
    public interface IDiscoveryProcess
    {
        event EventHandler<PhaseProgressEventArgs> OnPhaseProgress;

        DiscoveryRun Invoke(IConfigurationManager configurationManager, Job.DiscoveryCredentialManager credentialManager);

        void Cancel();
    }

    public interface IDiscoveryProgressReporter
    {
        event EventHandler ActivityFinished;
        event EventHandler<EndpointDetectedEventArgs> EndpointDetected;
        event EventHandler<EndpointInventoriedEventArgs> EndpointInventoried;
    }
}

namespace ValteMex.Orion.Discovery.Job.Discovery
{
    /// <summary>
    /// Runs a job: every target address is an endpoint; the plug-ins' detection activities run on it
    /// and, where one of them found a protocol or feature there, their inventory steps follow.
    /// Endpoints that the activities add are scanned while hops are left.
    /// </summary>
    public class DiscoveryProcess : IDiscoveryProcess, IDiscoveryProgressReporter
    {
        private static readonly Log log = new Log();

        private readonly DiscoveryJobContext jobContext;
        private readonly IList<IDiscoveryPlugin> plugins;
        private volatile bool canceled;

        public DiscoveryProcess(DiscoveryJobContext jobContext, IList<IDiscoveryPlugin> plugins)
        {
            this.jobContext = jobContext;
            this.plugins = plugins;
        }

        public event EventHandler<PhaseProgressEventArgs> OnPhaseProgress;
        public event EventHandler ActivityFinished;
        public event EventHandler<EndpointDetectedEventArgs> EndpointDetected;
        public event EventHandler<EndpointInventoriedEventArgs> EndpointInventoried;

        public void Cancel()
        {
            canceled = true;
        }

        public DiscoveryRun Invoke(IConfigurationManager configurationManager, DiscoveryCredentialManager credentialManager)
        {
            var run = new DiscoveryRun();
            var flags = new DiscoveryFlags { DisableScopeExtension = jobContext.HopCount <= 0 };
            var context = new ActivityContext(configurationManager, flags);

            var scanned = new HashSet<IPAddress>();
            var pending = jobContext.JobDescriptions
                .OfType<IDiscoveryTargetsJobDescription>()
                .SelectMany(description => description.Targets ?? new List<DiscoveryTargetBase>())
                .SelectMany(target => target.GetAddresses())
                .Select(address => new DiscoveredEndpoint(address.ToString()) { IPAddress = address, HopLeftCount = jobContext.HopCount })
                .ToList();

            var detection = plugins.SelectMany(plugin => plugin.GetDetectionDefinitions() ?? new List<Activity>()).ToList();
            var inventory = plugins.SelectMany(plugin => plugin.GetInventoryDefinitions() ?? new List<Contract.Inventory.InventoryStep>()).ToList();

            while (pending.Count > 0 && !canceled)
            {
                foreach (var endpoint in pending)
                {
                    if (canceled)
                        break;
                    if (endpoint.IPAddress == null || !scanned.Add(endpoint.IPAddress))
                        continue;

                    foreach (var activity in detection)
                    {
                        activity.Run(context, endpoint);
                        ActivityFinished?.Invoke(this, EventArgs.Empty);
                    }

                    // Every scanned endpoint is kept with its results; only one where some protocol
                    // answered is inventoried.
                    run.Endpoints.Add(endpoint);
                    if (endpoint.Protocols.Count == 0)
                    {
                        log.DebugFormat("No protocol answered on {0}", endpoint.IPAddress);
                        continue;
                    }
                    EndpointDetected?.Invoke(this, new EndpointDetectedEventArgs(endpoint.IPAddress));

                    foreach (var step in inventory)
                    {
                        step.Run(context, endpoint);
                        ActivityFinished?.Invoke(this, EventArgs.Empty);
                    }
                    EndpointInventoried?.Invoke(this, new EndpointInventoriedEventArgs(endpoint));
                    OnPhaseProgress?.Invoke(this, new PhaseProgressEventArgs(progress =>
                    {
                        progress.EndPointName = endpoint.Name;
                        progress.HopNumber = jobContext.HopCount - endpoint.HopLeftCount;
                        progress.DiscoveredNetObjects["Nodes"] = run.Endpoints.Count(e => e.Protocols.Count > 0);
                        progress.Status.Phase = OrionDiscoveryJobPhase.Inventory;
                    }));
                }

                pending = context.NewEndPoints.TakeAll()
                    .Where(endpoint => endpoint.ForceNextIteration || (!flags.DisableScopeExtension && endpoint.HopLeftCount > 0))
                    .Select(endpoint =>
                    {
                        endpoint.HopLeftCount = Math.Max(0, endpoint.HopLeftCount - 1);
                        return endpoint;
                    })
                    .ToList();
            }

            return run;
        }
    }
}
