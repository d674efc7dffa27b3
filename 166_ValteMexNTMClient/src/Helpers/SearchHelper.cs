/*
 * Finds the nodes whose discovery fields contain the search text, checking each node against each
 * requested filter name. Filters naming a specific custom property are split off first and are
 * checked only when the plain CustomProperties filter is also requested. A node is appended once
 * for every filter or property it matches, so it can appear several times in the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.NTM.Client.NevronForm;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client.Helpers
{
    public static class SearchHelper
    {
        public static List<NodeData> Process(IEnumerable<NodeData> nodes, IEnumerable<string> filters, string searchText)
        {
            if (nodes == null)
            {
                // The parameter name is passed as the exception message, not as the parameter
                // name.
                throw new ArgumentException("nodes");
            }
            if (filters == null)
            {
                throw new ArgumentException("filters");
            }
            var result = new List<NodeData>();
            // A null or empty search text matches nothing, so an empty list is returned before any
            // filter is examined.
            if (string.IsNullOrEmpty(searchText))
            {
                return result;
            }
            var standardFilters = new List<string>();
            var customPropertiesFilters = new List<string>();
            foreach (var filter in filters)
            {
                // The exact name CustomProperties stays a standard filter and acts as the switch
                // that triggers the per-property checks; any longer name containing it is used as
                // a property key.
                if (!filter.Equals("CustomProperties") && filter.Contains("CustomProperties"))
                {
                    customPropertiesFilters.Add(filter);
                }
                else
                {
                    standardFilters.Add(filter);
                }
            }
            foreach (var node in nodes)
            {
                foreach (var filter in standardFilters)
                {
                    var serchedValue = string.Empty;
                    switch (filter)
                    {
                        case "NodeName":
                            serchedValue = node.DiscoveryResult.DisplayName;
                            break;
                        case "IPAddress":
                            var ip = node.DiscoveryResult.IP;
                            // The primary IP is matched case-sensitively. Only if it is null or
                            // does not match is the address list searched, ignoring case.
                            if (ip == null || !ip.Contains(searchText))
                            {
                                if (node.DiscoveryResult.IPAddresses == null)
                                {
                                    // Continue here skips to the next filter, so the shared field
                                    // check at the end of the loop is bypassed.
                                    continue;
                                }
                                if (!node.DiscoveryResult.IPAddresses.Any(ipAddress => ipAddress.ToLower().Contains(searchText.ToLower())))
                                {
                                    continue;
                                }
                            }
                            result.Add(node);
                            continue;
                        case "Hostname":
                            serchedValue = node.DiscoveryResult.HostName;
                            break;
                        case "SystemName":
                            serchedValue = node.DiscoveryResult.SysName;
                            break;
                        case "MachineType":
                            serchedValue = node.DiscoveryResult.MachineType;
                            break;
                        case "Vendor":
                            serchedValue = node.DiscoveryResult.Vendor;
                            break;
                        case "SystemDescription":
                            serchedValue = node.DiscoveryResult.SysDescription;
                            break;
                        case "SystemLocation":
                            serchedValue = node.DiscoveryResult.Location;
                            break;
                        case "Contact":
                            serchedValue = node.DiscoveryResult.Contact;
                            break;
                        case "PollingMethod":
                            serchedValue = MapDisplayOptionsHelper.GetPollingMethodLabel(node.DiscoveryResult.SubType, node.DiscoveryResult.SnmpVersion);
                            break;
                        case "CustomProperties":
                            // Each selected custom property label that contains the text, ignoring
                            // case, adds the node once, so two matching properties add it twice.
                            result.AddRange(customPropertiesFilters.Select(key => MapDisplayOptionsHelper.GetCustomPropertyLabel(key, node)).Where(customProperty => customProperty.ToLower().Contains(searchText.ToLower())).Select(customProperty => node));
                            continue;
                    }

                    // Matching ignores case by lower-casing both sides. Filter names without a
                    // case leave the value empty and never match.
                    if (!string.IsNullOrEmpty(serchedValue) && serchedValue.ToLower().Contains(searchText.ToLower()))
                    {
                        result.Add(node);
                    }
                }
            }
            return result;
        }
    }
}
