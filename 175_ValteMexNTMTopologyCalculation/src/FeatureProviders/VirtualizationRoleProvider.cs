/*
 * Builds a feature provider that gives nodes a virtualization role according to their IP
 * addresses. CreateByIpAddress projects each input item to an address and a role and collects them
 * into a multi-valued map; the returned provider keeps that map. On each AddFeatures call the
 * node's IP list is matched against the map, and the first matching role is recorded in the node's
 * VirtualizationDevice feature, which is created if absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.NTM.Topology.Calculation.Features;
using ValteMex.Orion.Topology.Framework.Common;
using ValteMex.Orion.Topology.Framework.Common.Collections;
using ValteMex.Orion.Topology.Framework.Engine;
using ValteMex.Orion.Topology.Framework.Features;

namespace ValteMex.NTM.Topology.Calculation.FeatureProviders
{
    /// <summary>
    /// Provider for applying Virtualization role to nodes.
    /// </summary>
    public static class VirtualizationRoleProvider
    {
        /// <summary>
        /// Creates provider that searches Virtualization role by ip address of target Node (that can be AggregateNodes).
        /// </summary>
        /// <typeparam name="T">Type of usable items</typeparam>
        /// <param name="items">Collection of items theat can be used for virtualization searching</param>
        /// <param name="addressGetFunc">Func that returns IpAddress from provided item</param>
        /// <param name="virtualizationFeatureGetFunc">Fucn that returns VirtualizationRole from provided item</param>
        /// <returns>Initialized provider</returns>
        public static IFeatureProvider CreateByIpAddress<T>(IEnumerable<T> items,
                                                                  Func<T, IpAddress> addressGetFunc,
                                                                  Func<T, VirtualizationRole> virtualizationFeatureGetFunc)
        {
            // One address may carry several roles, hence the multi-valued map.
            var map = new MultiDictionary<IpAddress, VirtualizationRole>();
            foreach (T item in items)
            {
                IpAddress key = addressGetFunc(item);
                VirtualizationRole value = virtualizationFeatureGetFunc(item);
                map.AddWithNullCheck(key, value);
            }
            return new VirtualizationRoleByNodeIp(map);
        }

        // Uses IpAddress as key
        private class VirtualizationRoleByNodeIp : IFeatureProvider
        {
            private readonly MultiDictionary<IpAddress, VirtualizationRole> map;

            public VirtualizationRoleByNodeIp(MultiDictionary<IpAddress, VirtualizationRole> map)
            {
                this.map = map;
            }

            public bool AddFeatures(INode node)
            {
                bool result = false;
                // A node without an IP list gets no feature and the call returns false.
                Maybe<IpAddressList> ipAdresses = node.GetFeature<IpAddressList>(FeatureID.NODE_IP_LIST);
                if (ipAdresses.HasValue)
                {
                    // The null key and value mark "no match yet"; the null-value check below
                    // relies on it.
                    KeyValuePair<IpAddress, VirtualizationRole> pair = new KeyValuePair<IpAddress, VirtualizationRole>(null, null);
                    using (var enumerator = map.EnumeratePairs().GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            KeyValuePair<IpAddress, VirtualizationRole> i = enumerator.Current;
                            // Pairs are scanned in the map's enumeration order and the scan stops
                            // at the first pair whose key equals any node address. Example: node
                            // addresses A and B, pairs (B, role X) then (A, role Y): the first
                            // pair matches, so only X is applied in this call, even though Y also
                            // fits.
                            if (ipAdresses.Value.Any(ip => ip.Equals(i.Key)))
                            {
                                pair = i;
                                break;
                            }
                        }
                    }

                    if (pair.Value != null)
                    {
                        // The device feature is set before being read so GetFeature below has a
                        // value.
                        if (!node.HasFeature(NtmKnownTopologyFeatures.VirtualizationDevice))
                        {
                            node.SetFeature(new VirtualizationDevice());
                        }

                        var vDev = node.GetFeature<VirtualizationDevice>(NtmKnownTopologyFeatures.VirtualizationDevice);

                        // All is true on an empty role list, so the first role is always added; an
                        // already present role is not added twice.
                        if (vDev.Value.Roles.All(r => !r.Equals(pair.Value)))
                        {
                            vDev.Value.Roles.Add(pair.Value);
                        }
                        // True is returned whenever a role matched, even if it was already on the
                        // node.
                        result = true;
                    }
                }
                return result;
            }
        }
    }
}
