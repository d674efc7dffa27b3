/*
 * Decides whether a discovered endpoint is a Hyper-V host. Execute reads the Hyper-V job
 * description from the configuration manager, creates a HyperVPollerGeneric and passes both to
 * InternalExecute. InternalExecute takes the poller as a HyperVPollerBase parameter, so another
 * poller can be passed in. It asks the poller over the endpoint's WMI context and adds a
 * DiscoveredHyperVFeature when Hyper-V is supported. Every path records an activity result.
 * HyperVDiscoveryPluginAdapter keeps only endpoints carrying that feature.
 */
using ValteMex.Logging;
using ValteMex.Orion.Discovery.Contract;
using ValteMex.Orion.Discovery.Contract.Enums;
using ValteMex.Orion.Discovery.Contract.Protocols;
using ValteMex.VIM.DiscoveryPlugin;
using ValteMex.VIM.DiscoveryPlugin.Model;
using ValteMex.VIM.Pollers.HyperV.WMI;
using System;

namespace ValteMex.NTM.Discovery.PluginAdapters
{
    /// <summary>
    /// <para>Basic discovery activity that checks for supported windows platforms: Hyper-V.</para>
    /// </summary>
    // ReSharper disable once InconsistentNaming
    internal class NtmHyperVDetection : Activity
    {
        /// <summary>
        /// A single static log is shared by all instances.
        /// </summary>
        private static Log log = new Log();

        // Executed when activity should be run.
        protected override void Execute(ActivityContext activityContext, DiscoveredEndpoint endpoint)
        {
            if (activityContext == null)
            {
                throw new ArgumentNullException(nameof(activityContext));
            }

            // The job description must be present; if it is null, InternalExecute throws
            // ArgumentNullException.
            var cfg = activityContext.ConfigurationManager.GetJobDescription<HyperVDiscoveryPluginJobDescription>();
            var hypervPoller = new HyperVPollerGeneric();

            InternalExecute(cfg, endpoint, hypervPoller);
        }

        // Executed when activity should be run.
        internal void InternalExecute(HyperVDiscoveryPluginJobDescription cfg, DiscoveredEndpoint endpoint, HyperVPollerBase hyperVPoller)
        {
            // Arguments are checked in the order endpoint, cfg, poller, so the exception names the
            // first null one in that order.
            if (endpoint == null)
            {
                throw new ArgumentNullException(nameof(endpoint));
            }

            if (cfg == null)
            {
                throw new ArgumentNullException(nameof(cfg));
            }

            if (hyperVPoller == null)
            {
                throw new ArgumentNullException(nameof(hyperVPoller));
            }

            log.Debug("Hyper-V detection phase start.");

            var wmiContext = endpoint.GetFirstProtocolOfType<DiscoveredWmiContext>();

            // The WMI context is the only source of settings and credentials for the check.
            // Without one, the endpoint is recorded as NotDiscovered with "Node is not WMI
            // capable."
            if (wmiContext != null)
            {
                // wmi context is only service to get information about host. 
                if (hyperVPoller.IsHyperVSupported(wmiContext.GlobalSettings, wmiContext.Settings, wmiContext.Credentials))
                {
                    // Reusing an existing feature keeps repeated detection from adding a second
                    // DiscoveredHyperVFeature to the same endpoint.
                    var feature = endpoint.GetFirstFeatureOfType<DiscoveredHyperVFeature>();

                    if (feature == null)
                    {
                        feature = new DiscoveredHyperVFeature();
                        // this is the main Hyper-V feature we can use it to recign for Hyper-V server.
                        endpoint.Features.Add(feature);
                    }

                    // A success result carries no message, unlike the two NotDiscovered outcomes.
                    endpoint.AddActivityResult(GetBasicResult(DiscoveryOutcome.Success));
                }
                else
                {
                    endpoint.AddActivityResult(GetBasicResult(DiscoveryOutcome.NotDiscovered, "Hyper-V server feature not detected."));
                }
            }
            else
            {
                endpoint.AddActivityResult(GetBasicResult(DiscoveryOutcome.NotDiscovered, "Node is not WMI capable."));
            }

            log.Debug("Hyper-V detection phase end.");
        }
    }
}
