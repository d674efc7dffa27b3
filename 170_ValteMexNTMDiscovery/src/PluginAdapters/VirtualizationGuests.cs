/*
 * Discovery feature holding a virtualization host's guest IP addresses. They are kept in one typed
 * internal property whose key and name are "Ntm.VirtualizationGuests.Addresses".
 */
using System.Collections.Generic;
using ValteMex.Orion.Discovery.Contract.Features;

namespace ValteMex.NTM.Discovery.PluginAdapters
{
    internal class VirtualizationGuests : DiscoveredFeatureBase
    {
        private const string PREFIX = @"Ntm.VirtualizationGuests.";

        public VirtualizationGuests()
        {
            InternalProperties.Add($"{PREFIX}Addresses", new DiscoveredPropertyOfT<List<string>>($"{PREFIX}Addresses"));
        }

        public override string ElementName => "Ntm.VirtualizationGuests";

        public List<string> Addresses
        {
            // The stored value is cast to List<string>, so a value of any other type throws
            // InvalidCastException.
            get => (List<string>)InternalProperties[$"{PREFIX}Addresses"].Value;
            set => InternalProperties[$"{PREFIX}Addresses"].Value = value;
        }
    }
}
