/*
 * Bundles a discovery plugin with its configuration and with a delegate that turns a discovery
 * configuration into that plugin's job description. GetJobDescription simply forwards to the
 * delegate.
 */
using System;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Discovery.Contract.DiscoveryPlugin;

namespace ValteMex.NTM.Discovery
{
    public class DiscoveryPluginItem
    {
        public IDiscoveryPlugin Plugin { get; private set; }
        public DiscoveryPluginConfigurationBase Configuration { get; private set; }

        private Func<DiscoveryConfigurationBase, DiscoveryPluginJobDescriptionBase> JobDescriptionProvider { get; set; }

        /// <summary>
        /// Arguments are stored as given without checks, so a null delegate only shows up when
        /// GetJobDescription is called.
        /// </summary>
        public DiscoveryPluginItem(IDiscoveryPlugin plugin, DiscoveryPluginConfigurationBase configuration, Func<DiscoveryConfigurationBase, DiscoveryPluginJobDescriptionBase> jobDescriptionProvider)
        {
            this.Plugin = plugin;
            this.Configuration = configuration;
            JobDescriptionProvider = jobDescriptionProvider;
        }

        public DiscoveryPluginJobDescriptionBase GetJobDescription(DiscoveryConfigurationBase discoveryConfiguration)
        {
            return JobDescriptionProvider(discoveryConfiguration);
        }
    }
}
