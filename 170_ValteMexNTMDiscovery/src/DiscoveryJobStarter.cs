/*
 * Holds the two factories a discovery run needs, one for the job description and one for the
 * plugin list, and hands itself to a new NTMDiscoveryRun when StartDiscovery is called. The run
 * calls both factories inside its own Start, so each run gets freshly produced values.
 * StartDiscovery returns while the discovery keeps running on a thread-pool thread.
 */
using System;
using System.Collections.Generic;
using ValteMex.NTM.Discovery.Interfaces;
using ValteMex.NTM.Discovery.Models;
using ValteMex.Orion.Discovery.Contract.DiscoveryPlugin;
using ValteMex.Orion.Discovery.Job;

namespace ValteMex.NTM.Discovery
{
    public class DiscoveryJobStarter
    {
        public Func<OrionDiscoveryJobDescription> DiscoveryJobDescriptionProvider { get; private set; }
        public Func<IList<IDiscoveryPlugin>> DiscoveryPluginProvider { get; private set; }

        /// <summary>
        /// Both providers are required, so a missing one fails here and not later inside a run.
        /// </summary>
        public DiscoveryJobStarter(Func<OrionDiscoveryJobDescription> discoveryJobDescriptionProvider, Func<IList<IDiscoveryPlugin>> discoveryPluginProvider)
        {
            if (discoveryJobDescriptionProvider == null) 
                throw new ArgumentException("You must specify job description provider.");

            if (discoveryPluginProvider == null) 
                throw new ArgumentException("You must specify plugin provider.");

            DiscoveryJobDescriptionProvider = discoveryJobDescriptionProvider;
            DiscoveryPluginProvider = discoveryPluginProvider;
        }

        public IDiscoveryRun StartDiscovery(EventHandler<DiscoveryStatusArgs> onChange)
        {
            var discoveryRun = new NTMDiscoveryRun();
            // The handler is attached before Start so that progress raised early in the run still
            // reaches it. A null handler means no progress reports.
            if (onChange != null)
                discoveryRun.OnStatusChanged += onChange;

            discoveryRun.Start(this);

            return discoveryRun;
        }
    }
}
