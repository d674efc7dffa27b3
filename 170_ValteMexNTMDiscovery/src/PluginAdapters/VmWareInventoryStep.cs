/*
 * Inventory step for endpoints found through the vSphere service. It reads ESX hosts and virtual
 * machines from the service URI, formatted with the endpoint's IP, using the stored credentials
 * and the job's probe timeout. For an ESX endpoint it fills in the host's IP addresses and, when
 * scope extension is allowed, creates endpoints for guest addresses. Any other endpoint is treated
 * as a vCenter and, under the same flag, yields endpoints for its ESX hosts and guests. New
 * endpoints go to the activity context, and their addresses are recorded in a VirtualizationGuests
 * feature on the source endpoint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

using ValteMex.Common;
using ValteMex.Logging;
using ValteMex.NPM.Common;
using ValteMex.NTM.Pollers;
using ValteMex.NTM.Pollers.Topology;
using ValteMex.Orion.Core.DiscoveryPlugin.Features;
using ValteMex.Orion.Discovery.Contract;
using ValteMex.Orion.Discovery.Contract.DiscoveryPlugin;
using ValteMex.Orion.Discovery.Contract.Features;
using ValteMex.Orion.Discovery.Contract.Inventory;
using ValteMex.Orion.Discovery.Contract.Protocols;
using ValteMex.VIM.Contract;
using ValteMex.VIM.Contract.Model;
using ValteMex.VIM.DiscoveryPlugin;
using ValteMex.VIM.DiscoveryPlugin.Activities;
using ValteMex.VIM.VMware.Jobs;
using ValteMex.VIM.VMware.Util.VMwareEntities;

namespace ValteMex.NTM.Discovery.PluginAdapters
{
    class VmWareInventoryStep : VimInventory
    {
        private static Log log = new Log();

        protected override void Execute(ActivityContext activityContext, DiscoveredEndpoint endpoint)
        {
            log.DebugFormat("VIM inventory phase start on {0}.", endpoint.IPAddress);

            var vsphereServiceInfo = endpoint.GetFirstProtocolOfType<VMwareVSphereServiceModel>();
			var vsphereDeviceInfo = endpoint.GetFirstFeatureOfType<VMwareVSphereDeviceModel>();

			// The probe timeout from the VIM plugin job description bounds each call to the
			// vSphere service made below.
			var discoveryPluginConfig = activityContext.ConfigurationManager.GetJobDescription<VimDiscoveryPluginJobDescription>();

            // Only an IsESX value of true selects the ESX branch; anything else is handled as a
            // vCenter.
            if (vsphereDeviceInfo.IsESX == true)
            {
                // this is ESX Host.
                log.Debug("VIM inventory - ESX server.");
                // The success result is added before the service is read, so the ESX branch
                // reports success even when the read returns nothing.
                endpoint.AddActivityResult(new ActivityResultBase { ActivityType = GetType(), Message = "VIM inventory - ESX server found.", Outcome = Orion.Discovery.Contract.Enums.DiscoveryOutcome.Succeeded });

                // Gets external services from ESX
                var esxHostsAndVirtualMachines = VMwareService.VMwareEntityReader.ReadEsxHostsAndVirtualMachines(string.Format(vsphereServiceInfo.Uri, endpoint.IPAddress.ToString()), discoveryPluginConfig.ProbeTimeout, vsphereServiceInfo.Username, vsphereServiceInfo.Password);

                // A null read result skips both the address update and guest endpoint generation.
                if (esxHostsAndVirtualMachines != null)
                {
                    var esxHosts = esxHostsAndVirtualMachines.Item1;

                    if (esxHosts != null && esxHosts.Count > 0)
                    {
                        log.DebugFormat("VIM inventory phase - found IP addresses for ESX on {0}.", endpoint.IPAddress);
						// Only the first host's addresses are used. SubItemsAlreadyGenerated is
						// set by GenerateEsxHosts for hosts created from a vCenter, whose
						// IpAddresses are already filled, so those are kept instead of read again.
						vsphereDeviceInfo.IpAddresses = vsphereDeviceInfo.SubItemsAlreadyGenerated ? vsphereDeviceInfo.IpAddresses : VMwareService.VMwareEntityReader.GetAddressesForEsxHost(esxHosts[0]);
                    }

                    // When scope extension is disabled, the ESX branch still updates the host
                    // addresses but adds no guest endpoints.
                    if (!activityContext.DiscoveryFlags.DisableScopeExtension)
                    {
						// Generate endpoints for virtual machines
						var virtualMachines = esxHostsAndVirtualMachines.Item2;
						if (virtualMachines != null && virtualMachines.Count > 0)
						{
							// Guest endpoints receive the ESX endpoint's HopLeftCount unchanged.
							var newEndpoints = GenerateVirtualMachines(virtualMachines, endpoint.HopLeftCount);
							endpoint.AddActivityResult(new ActivityResultBase
							{
								ActivityType = GetType(),
								Message = $"VIM inventory - {newEndpoints.Count()} new endpoints added.",
								Outcome = Orion.Discovery.Contract.Enums.DiscoveryOutcome.Succeeded
							});
                            // The guest IPs are stored as strings in a VirtualizationGuests
                            // feature; the plugin adapter copies them into each node's
                            // GuestAddresses.
                            endpoint.Features.Add(new VirtualizationGuests {Addresses = newEndpoints.Select(e => e.IPAddress.ToString()).ToList()});
							foreach (var ne in newEndpoints)
							{
								activityContext.NewEndPoints.AddNewEndpoint(ne);
							}
						}
                    }
                }
            }
            else
            {
                // this is vCenter.
                endpoint.AddActivityResult(new ActivityResultBase { ActivityType = GetType(), Message = "VIM inventory - vCenter server found.", Outcome = Orion.Discovery.Contract.Enums.DiscoveryOutcome.Succeeded });

                // Unlike the ESX branch, a disabled scope extension skips the vCenter read
                // entirely, so no hosts, guests or guest feature are produced.
                if (!activityContext.DiscoveryFlags.DisableScopeExtension)
                {
                    var hopCount = endpoint.HopLeftCount;

                    // Gets external services from vCenter
                    var esxHostsAndVirtualMachines = VMwareService.VMwareEntityReader.ReadEsxHostsAndVirtualMachines(string.Format(vsphereServiceInfo.Uri, endpoint.IPAddress.ToString()), discoveryPluginConfig.ProbeTimeout, vsphereServiceInfo.Username, vsphereServiceInfo.Password);
                    if (esxHostsAndVirtualMachines != null)
                    {
                        var newEndpoints = new List<DiscoveredEndpoint>();

                        var esxHosts = esxHostsAndVirtualMachines.Item1;
                        if (esxHosts != null && esxHosts.Count > 0)
                        {
                            // The vCenter's own IP becomes ParentVcenterIP on every ESX device
                            // model created for its hosts.
                            var parentVcenterIp = endpoint.IPAddress.ToString();
                            var esxEndpoints = GenerateEsxHosts(esxHosts, hopCount, parentVcenterIp);
                            newEndpoints.AddRange(esxEndpoints);
                        }

                        var virtualMachines = esxHostsAndVirtualMachines.Item2;
                        if (virtualMachines != null && virtualMachines.Count > 0)
                        {
                            var vmEndpoints = GenerateVirtualMachines(virtualMachines, endpoint.HopLeftCount);
                            newEndpoints.AddRange(vmEndpoints);
                        }

                        // The count covers both hosts and guests; for example, two hosts each with
                        // a usable address plus three guest addresses gives "5 new endpoints
                        // added".
                        endpoint.AddActivityResult(new ActivityResultBase
                        {
                            ActivityType = GetType(),
                            Message = $"VIM inventory - {newEndpoints.Count()} new endpoints added.",
                            Outcome = Orion.Discovery.Contract.Enums.DiscoveryOutcome.Succeeded
                        });
                        // On a vCenter, the guest feature therefore lists ESX host addresses as
                        // well as virtual machine addresses.
                        endpoint.Features.Add(new VirtualizationGuests {  Addresses = newEndpoints.Select(e => e.IPAddress.ToString()).ToList() });
                        foreach (var ne in newEndpoints)
                        {
                            activityContext.NewEndPoints.AddNewEndpoint(ne);
                        }
                    }
                }
            }

            log.DebugFormat("VIM inventory phase end on {0}.", endpoint.IPAddress);
        }
		
        private IEnumerable<DiscoveredEndpoint> GenerateEsxHosts(IEnumerable<VMwHostSystem> hosts, int hopCount, string parentVCenterIp)
        {
            var newEndpoints = new List<DiscoveredEndpoint>();

            foreach (var esxHost in hosts)
            {
                var consoleAddresses = VMwareService.VMwareEntityReader.GetConsoleAddressesForEsxHost(esxHost);
                var vnicAddresses = VMwareService.VMwareEntityReader.GetVnicAddressesForEsxHost(esxHost);
                var addresses = VMwareService.VMwareEntityReader.GetAddressesForEsxHost(esxHost);
                var validateAddresses = ValidateAddresses(addresses);
                var validatedConsoles = ValidateAddresses(consoleAddresses);
                var validatedVnics = ValidateAddresses(vnicAddresses);

                foreach (var address in validatedConsoles.Concat(validatedVnics).Take(1))
                {
                    var newEndpoint = EndpointsHelper.CreateEndpointFromIpAddress(address, hopCount, true);

                    var device = new VMwareVSphereDeviceModel
                    {
                        IpAddresses = addresses,
                        IpAddressesValid = validateAddresses,
                        IpAddressesForConsole = validatedConsoles,
                        IsESX = true,
                        ParentVcenterIP = parentVCenterIp,
                        ProductName = esxHost.ProductName,
                        ProductVersion = esxHost.ProductVersion,
						SubItemsAlreadyGenerated = true
                    };

                    newEndpoint.Features.Add(device);

                    newEndpoints.Add(newEndpoint);
                }
            }

            return newEndpoints;
        }

        /// <summary>
        /// After logging every NIC address of every machine, this creates one endpoint per
        /// parseable guest address, so a machine with three valid addresses yields three endpoints.
        /// Duplicate addresses are not merged here.
        /// </summary>
        private List<DiscoveredEndpoint> GenerateVirtualMachines(IEnumerable<VMwVirtualMachine> machines, int hopCount)
        {
            // Dump contents into log
            foreach (var vm in machines)
            {
                foreach (var nic in vm.NetworkInfo)
                {
                    if (nic != null && nic.ipAddress != null)
                    {
                        foreach (var ip in nic.ipAddress)
                        {
                            log.DebugFormat("VIM inventory {0} {1}.",vm.Name, ip);
                        }
                    }
                    else
                    {
                        // NICs that are null or have no address list are logged by machine name
                        // only, and the address extraction below never sees them.
                        log.DebugFormat("VIM inventory No Nic or Address {0}.", vm.Name);
                    }
                }
            }

            return machines
                .SelectMany(VMwareService.VMwareEntityReader.GetAddressesForGuest)
                .Select(ParseAddress)
                .Where(item => item != null)
                .Select(item => EndpointsHelper.CreateEndpointFromIpAddress(item, hopCount, true))
                .ToList();
        }

        private List<IPAddress> ValidateAddresses(IEnumerable<string> addresses)
        {
            // Keeps input order and drops anything ParseAddress rejects, so the result may be
            // shorter than the input or empty.
            return addresses.Select(x => ParseAddress(x)).Where(item => item != null).ToList();
        }

        private IPAddress ParseAddress(string address)
        {
            // Null, empty and unparsable strings all map to null, which callers filter out;
            // IPAddress.TryParse accepts both IPv4 and IPv6 text.
            if (string.IsNullOrEmpty(address)) return null;

            IPAddress ipAddress;
            if (IPAddress.TryParse(address, out ipAddress))
                return ipAddress;

            return null;
        }
    }
}
