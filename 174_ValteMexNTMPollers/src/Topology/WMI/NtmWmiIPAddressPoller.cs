/*
 * Builds a map from each IP address of a Windows host to its subnet mask using WMI. DoPoll first
 * seeds the map with the target's addresses from Helper.GetAddresses, each mapped to null. It then
 * queries the enabled adapter configurations and sets or adds an entry for every address they
 * report. IPv4 addresses get a tuple of subnet and null index, while other families map to null.
 */
using System;
using System.Data;
using System.Management;
using System.Net;
using System.Net.Sockets;

using ValteMex.Net.WMI;
using ValteMex.NTM.Pollers.Topology.Results;
using ValteMex.Orion.Core.Pollers.Node.IPAddresses;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.NTM.Pollers.Topology.WMI
{
    public class NtmWmiIPAddressPoller : WmiIPAddressesPoller
    {
        public const string PollerType = "N.IPAddress.WMI.NtmGeneric";

        public override PollerDescription Description
        {
            get
            {
                return new PollerDescription()
                {
                    PollerType = NtmWmiIPAddressPoller.PollerType,
                    ResultType = typeof(NtmIPAddressesResults).Name
                };
            }
        }

        protected override PollerResultBase DoPoll(PollerSettingsBase pollerSettings)
        {
            this.LogPoll();
            NtmIPAddressesResults result = new NtmIPAddressesResults {
                Outcome = ResultState.Failed
            };
            IPAddress ipAddress;
            // Seeding happens outside the try block, so a failure here propagates instead of
            // marking the result Failed. An unparsable target simply skips seeding.
            if (IPAddress.TryParse(Settings.TargetIP.ToString(), out ipAddress))
            {

                var ips = Helper.GetAddresses(ipAddress);
                if (ips != null)
                {
                    foreach (var ip in ips)
                    {
                        result.SubnetsAndIndexes.Add(ip.ToString(), null);
                    }
                }
            }

            try
            {
                SelectQuery query = WmiQueryBuilder.GetSelectQuery("Win32_NetworkAdapterConfiguration",
                                                                   new[] { "IPAddress", "IPSubnet" });
                // Only adapters with IP enabled are returned, and each row carries parallel
                // IPAddress and IPSubnet arrays.
                WmiQueryBuilder.AddCondition(query, "IPEnabled = 'TRUE'");

                var request = CreateWmiRequest(query);

                using (IDataReader data = Manager.Query(request))
                    while (data.Read())
                    {
                        string[] addresses = data["IPAddress"] as string[];
                        string[] subnets = data["IPSubnet"] as string[];

                        if (addresses != null && subnets != null)
                        {
                            for (int i = 0; i < addresses.Length; i++)
                            {
                                // Checking first lets an address seeded above, or one reported by
                                // an earlier adapter, be overwritten instead of added a second
                                // time.
                                if (result.SubnetsAndIndexes.ContainsKey(addresses[i]))
                                {
                                    result.SubnetsAndIndexes[addresses[i]] = (IPAddress.Parse(addresses[i].ToString()).AddressFamily == AddressFamily.InterNetwork) ? new Tuple<string, int?>(
                                        subnets[i], null) : null;
                                }
                                else
                                {
                                    result.SubnetsAndIndexes.Add(addresses[i], (IPAddress.Parse(addresses[i].ToString()).AddressFamily == AddressFamily.InterNetwork) ? new Tuple<string, int?>(
                                        subnets[i], null) : null);
                                }
                                
                            }
                        }
                    }

                result.Outcome = ResultState.Success;
            }
            catch (Exception ex)
            {
                // Entries added before the exception stay in the result even though Outcome is
                // Failed.
                log.Error("Error occured during WMI IP address and subnets polling.", ex);
                result.Outcome = ResultState.Failed;
            }
            return result;
        }
    }
}
