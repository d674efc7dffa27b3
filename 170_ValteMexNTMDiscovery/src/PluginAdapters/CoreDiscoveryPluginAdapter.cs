/*
 * Extends the core discovery plugin with NTM behaviour: it reshapes the list of inventory steps
 * and, once a result arrives, fills in machine type, vendor and vendor icon on each discovered
 * node. For WMI nodes it looks up the node's stored credentials through the plugin's store and
 * queries Win32_OperatingSystem on the node for its version and caption. For SNMP nodes it derives
 * the same fields from the sysObjectID and description. The static WMI helpers form a chain:
 * GetMachineVersion calls GetWin32OperatingSystemManagementObject, which builds its scope with
 * GetQueryScope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Sockets;
using ValteMex.Logging;
using ValteMex.NTM.Discovery.Models;
using ValteMex.NTM.Discovery.PluginStoreImplementations;
using ValteMex.NTM.Pollers.Roles.Router;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.DiscoveryPlugin;
using ValteMex.Orion.Core.DiscoveryPlugin.Activities;
using ValteMex.Orion.Core.DiscoveryPlugin.Features;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.Models.Enums;
using ValteMex.Orion.Discovery.Contract;
using ValteMex.Orion.Discovery.Contract.DiscoveryPlugin;
using ValteMex.Orion.Discovery.Contract.Inventory;
using ValteMex.Orion.Core.SharedCredentials.Credentials;

namespace ValteMex.NTM.Discovery.PluginAdapters
{
    internal class CoreDiscoveryPluginAdapter :
        CoreDiscoveryPlugin,
        IDiscoveryPlugin
    {
        private static readonly Log Log = new Log();

        public IList<InventoryStep> GetInventoryDefinitions()
        {
            // NTM steps come first, then the base steps; the router step is appended last, after
            // the filtering below.
            var steps = new List<InventoryStep>()
            {
                new NtmVlansInventoryStep(),
                new NtmPortsInventoryStep(),
                new EtherchannelInventoryStep()
            };
            steps.AddRange(base.GetInventoryDefinitions());
            // Volume and CPU/memory steps, over both SNMP and WMI, are dropped. The matches are
            // copied with ToList first, because removing from steps while the Where query is still
            // enumerating it would throw.
            var stepsToRemove = steps.Where(item => (item is VolumesSnmpInventoryStep ||
                                                     item is VolumesWmiInventoryStep ||
                                                     item is CpuMemorySnmpInventoryStep ||
                                                     item is CpuMemoryWmiInventoryStep)).ToList();
            foreach (var step in stepsToRemove)
            {
                steps.Remove(step);
            }

            // Each pair gives a poller type and an OID, covering the IP route, IP forward and CIDR
            // route tables.
            steps.Add(new NtmRouterInventoryStep(new List<Tuple<string, string>>
                                                 {
                                                     new Tuple<string, string>(NtmIpRouteTablePoller.PollerType, Pollers.OIDS.Topology.Router.IpRouteDest),
                                                     new Tuple<string, string>(NtmIpForwardTablePoller.PollerType, Pollers.OIDS.Topology.IpForward.IpForwardDest),
                                                     new Tuple<string, string>(NtmIpCidrRoutePoller.PollerType, Pollers.OIDS.Topology.IpCidrRoute.IpCidrRouteDest)
                                                 }));

            return steps;
        }

        internal static Tuple<Version, string> GetMachineVersion(string machineName, string username, string password)
        {
            var os = GetWin32OperatingSystemManagementObject(machineName, username, password);
            // new Version throws if the WMI Version string is not a dotted number such as
            // "6.1.7601".
            var version = new Version((string) os["Version"]);
            var caption = ((string) os["Caption"]);
            return Tuple.Create(version, caption);
        }

        internal static ManagementObject GetWin32OperatingSystemManagementObject(string machineName, string userName, string password)
        {
            var connectionOptions = new ConnectionOptions();

            // The target counts as local only when it equals the text of this host's first IPv4
            // address; First throws if the host has no IPv4 address.
            var isLocalHost = Dns.GetHostAddresses(Dns.GetHostName()).Where(address => address.AddressFamily == AddressFamily.InterNetwork).First().ToString()
                                    == machineName;

            // WMI rejects user credentials on local connections, so the credentials and the NTLM
            // authority are set only for remote targets.
            if (!isLocalHost)
            {
                connectionOptions.Username = userName;
                connectionOptions.Password = password;
                connectionOptions.Authority = "ntlmdomain:" + Environment.MachineName;
            }

            var scope = new ManagementScope(GetQueryScope(machineName) ?? "", connectionOptions);

            var query = new ObjectQuery("SELECT Caption,Version FROM Win32_OperatingSystem");
            var searcher = new ManagementObjectSearcher(scope, query);
            var instance = searcher.Get();
            // First throws if the query returns no instance.
            return instance.OfType<ManagementObject>().First();
        }

        internal static string GetQueryScope(string serverName)
        {
            return serverName.Equals(Dns.GetHostName()) // check against localhost
                       ? @"root\CIMV2"
                       : @"\\" + serverName + @"\root\CIMV2";
        }

        public void ProcessDiscoveryResult(DiscoveryResultBase result)
        {
            Log.InfoFormat("Calling ProcessDiscoveryResult from Adapter code");
            if (result == null)
            {
                throw new ArgumentNullException();
            }

            var coreResult = result.GetPluginResultOfType<CoreDiscoveryPluginResult>();

            if (coreResult == null)
            {
                // A result without the core plugin part is rejected rather than skipped.
                throw new NullReferenceException("core part of result is missing");
            }

            foreach (var discDevice in coreResult.DiscoveredNodes)
            {
                string Oid;
                if (discDevice.SubType == DiscoveredNodeSubType.WMI)
                {
                    try
                    {
                        // Any failure in the credential lookup or the WMI query is only logged.
                        // MachineType then keeps its earlier value, while vendor and icon are
                        // still set below.
                        var credentials = ((CoreDiscoveryPluginStore)this.StorageManagerOutput).
                            GetFactory().GetDataAccessor<Data.DAL.Credentials.Contracts.IUsernamePasswordDataAccessor>().
                            GetCredentialsById(discDevice.CredentialId.Value);
                        var os = GetMachineVersion(discDevice.IP.ToString(), credentials.Username, credentials.Password);                        
                        discDevice.MachineType = NTMNodeDetailHelper.GetWindowsMachineType(os.Item2, os.Item1);
                    }
                    catch (Exception e)
                    {
                        Log.InfoFormat("Exception in machinetype: {0}", e.Message.ToString()); 
                    }
                    Oid = "1.3.6.1.4.1.311.";
                    discDevice.Vendor = NTMNodeDetailHelper.GetSWDiscoveryVendor(Oid);
                    discDevice.VendorIcon = NTMNodeDetailHelper.GetVendorIconByOID(Oid);
                }
                else if (discDevice.SubType == DiscoveredNodeSubType.SNMP &&
                         !string.IsNullOrEmpty(discDevice.SysObjectId))
                {
                    Log.InfoFormat("SysObjectID {0} description {1}", discDevice.SysObjectId, discDevice.SysDescription);
                    // GetDeviceType also outputs the OID used for the vendor and icon lookups.
                    // SNMP nodes without a sysObjectID, and nodes of other subtypes, are left
                    // unchanged.
                    discDevice.MachineType = NTMNodeDetailHelper.GetDeviceType(discDevice.SysObjectId,
                                                                               discDevice.SysDescription,
                                                                               out Oid);
                    discDevice.Vendor = NTMNodeDetailHelper.GetSWDiscoveryVendor(Oid);
                    discDevice.VendorIcon = NTMNodeDetailHelper.GetVendorIconByOID(Oid);
                }
            }
        }
    }
}
