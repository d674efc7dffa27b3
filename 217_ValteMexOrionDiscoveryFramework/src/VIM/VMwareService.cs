using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Discovery.Contract;
using ValteMex.Orion.Discovery.Contract.Enums;
using ValteMex.VIM.Common.Models;
using ValteMex.VIM.Contract.Model;
using ValteMex.VIM.DiscoveryPlugin;
using ValteMex.VIM.VMware.Util.VMwareEntities;

namespace ValteMex.VIM.VMware.Util.VMwareEntities
{
    public class VMwHostSystem
    {
        public string Name { get; set; }
        public string ProductName { get; set; }
        public string ProductVersion { get; set; }
        public List<string> ConsoleAddresses { get; set; } = new List<string>();
        public List<string> VnicAddresses { get; set; } = new List<string>();
    }

    public class VMwGuestNicInfo
    {
        public string[] ipAddress { get; set; }
    }

    public class VMwVirtualMachine
    {
        public string Name { get; set; }
        public List<VMwGuestNicInfo> NetworkInfo { get; set; } = new List<VMwGuestNicInfo>();
    }
}

namespace ValteMex.VIM.VMware.Jobs
{
    /// <summary>
    /// The vSphere web service of the virtualization plug-ins.
    /// </summary>
    public static class VMwareService
    {
    /// <summary>
    /// Reads hosts and guests from a vSphere web service. The vSphere API client that this needs is
    /// not part of this build, so reading a service fails with NotSupportedException; the address
    /// helpers work on entities already read.
    /// </summary>
    public static class VMwareEntityReader
    {
        public static Tuple<List<VMwHostSystem>, List<VMwVirtualMachine>> ReadEsxHostsAndVirtualMachines(string uri, int timeout,
            string username, string password)
        {
            throw new NotSupportedException("No vSphere API client in this build: " + uri);
        }

        public static IEnumerable<string> GetConsoleAddressesForEsxHost(VMwHostSystem host)
        {
            return host.ConsoleAddresses ?? new List<string>();
        }

        public static IEnumerable<string> GetVnicAddressesForEsxHost(VMwHostSystem host)
        {
            return host.VnicAddresses ?? new List<string>();
        }

        public static List<string> GetAddressesForEsxHost(VMwHostSystem host)
        {
            return GetConsoleAddressesForEsxHost(host).Concat(GetVnicAddressesForEsxHost(host)).Distinct().ToList();
        }

        public static IEnumerable<string> GetAddressesForGuest(VMwVirtualMachine machine)
        {
            return (machine.NetworkInfo ?? new List<VMwGuestNicInfo>())
                .Where(nic => nic != null && nic.ipAddress != null)
                .SelectMany(nic => nic.ipAddress);
        }
    }

    public class VMwareCredential
    {
        public int CredentialID { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Description { get; set; }
    }

    public class VMwareProbeInfo
    {
        public List<ServiceURI> UriTemplates { get; set; }
        public string IPAddress { get; set; }
        public List<VMwareCredential> Credentials { get; set; }
        public bool TryLogin { get; set; }
        public bool SuccessfullyLogged { get; set; }
    }

    /// <summary>
    /// Probes a vSphere web service at the probe's first URI template with its first account; reading
    /// the service marks the probe as logged in.
    /// </summary>
    public class VMwareProbe
    {
        public bool ProbeConnect(VMwareProbeInfo probeInfo, int timeout)
        {
            var uri = probeInfo.UriTemplates.FirstOrDefault();
            var credential = probeInfo.Credentials.FirstOrDefault();
            if (uri == null || credential == null)
                return false;

            VMwareEntityReader.ReadEsxHostsAndVirtualMachines(string.Format(uri.URI, probeInfo.IPAddress), timeout, credential.Username, credential.Password);
            probeInfo.SuccessfullyLogged = probeInfo.TryLogin;
            return true;
        }
    }

    }
}

namespace ValteMex.VIM.DiscoveryPlugin.Activities
{
    /// <summary>
    /// Tries the job's vSphere URIs with its accounts on an endpoint; the first pair that reads the
    /// service marks the endpoint as a vSphere host.
    /// </summary>
    public class VSphereDetection : Activity
    {
        protected override void Execute(ActivityContext activityContext, DiscoveredEndpoint endpoint)
        {
            var job = activityContext.ConfigurationManager.GetJobDescription<VimDiscoveryPluginJobDescription>();
            if (job == null || !job.IsDiscoveryForVimEnabled)
                return;

            string lastError = null;
            foreach (var uri in job.WebServiceURIs)
            {
                foreach (var credential in job.SelectedVmWareCredentials)
                {
                    var address = string.Format(uri.Uri, endpoint.IPAddress);
                    try
                    {
                        var entities = VMware.Jobs.VMwareService.VMwareEntityReader.ReadEsxHostsAndVirtualMachines(address, job.ProbeTimeout, credential.Login, credential.Password);
                        var host = entities.Item1.FirstOrDefault();
                        endpoint.Protocols.Add(new VMwareVSphereServiceModel
                        {
                            SuccessfullyConnected = true,
                            UriId = (int)uri.Id,
                            CredentialId = credential.Id,
                            Uri = uri.Uri,
                            Username = credential.Login,
                            Password = credential.Password
                        });
                        endpoint.Features.Add(new VMwareVSphereDeviceModel
                        {
                            IsESX = entities.Item1.Count == 1,
                            ProductName = host?.ProductName,
                            ProductVersion = host?.ProductVersion
                        });
                        endpoint.AddActivityResult(GetBasicResult(DiscoveryOutcome.Success));
                        return;
                    }
                    catch (Exception ex)
                    {
                        lastError = ex.Message;
                    }
                }
            }
            endpoint.AddActivityResult(GetBasicResult(DiscoveryOutcome.NotDiscovered, lastError));
        }
    }
}

namespace ValteMex.VIM.VMware.Util.VMwareService
{
    /// <summary>
    /// A connection to a vSphere (VIM 2.5) web service. The vSphere API client that this needs is not part
    /// of this build, so connecting fails with NotSupportedException.
    /// </summary>
    public class VMwareVim25Connection
    {
        private readonly string serviceInstance;

        public VMwareVim25Connection(string serviceInstance)
        {
            this.serviceInstance = serviceInstance;
        }

        public void Connect(int timeout, string url)
        {
            throw new NotSupportedException("No vSphere API client in this build: " + url + " (" + serviceInstance + ")");
        }
    }
}
