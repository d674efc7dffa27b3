/*
 * Builds and starts one network discovery job that combines a core IP/WMI plugin, a VMware plugin,
 * an NPM plugin and a Hyper-V plugin. The constructor copies the job configuration's target lists.
 * RunDiscovery then calls CreatePlugins, which merges addresses, resolved host names, ranges and
 * subnets into one bulk list, removes the do-not-scan entries, and registers the VIM data
 * accessors with ServiceLocator. CreateJobDescription puts every plugin configuration into one
 * shared container before asking each plugin for its job description, because the core plugin's
 * callback looks up its own configuration there. EnumerateNetworkTargets and GetHostAddress turn
 * the bulk list into single-IP targets, resolving host names through DNS.
 */
using ValteMex.Logging;
using ValteMex.NPM.Common.Models.Discovery;
using ValteMex.NPM.DiscoveryPlugin;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Discovery.Interfaces;
using ValteMex.NTM.Discovery.Models;
using ValteMex.NTM.Discovery.PluginAdapters;
using ValteMex.NTM.Discovery.PluginStoreImplementations;
using ValteMex.Orion.Core.DiscoveryPlugin;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Core.SharedCredentials.Credentials;
using ValteMex.Orion.Discovery.Contract.DiscoveryPlugin;
using ValteMex.Orion.Discovery.Contract.Models;
using ValteMex.Orion.Discovery.Job;
using ValteMex.Orion.Topology.Common;
using ValteMex.VIM.Common;
using ValteMex.VIM.Common.Configuration;
using ValteMex.VIM.Data;
using ValteMex.VIM.DiscoveryPlugin;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace ValteMex.NTM.Discovery
{
    public class DiscoveryEngine
    {
        /// <summary>
        /// Static so the static EnumerateNetworkTargets can log DNS failures without an instance.
        /// </summary>
        private static readonly Log Log = new Log();

        /// <summary>
        /// Per instance, so each engine keeps the hop count from its own configuration.
        /// </summary>
        private readonly int hopCount;

        /// <summary>
        /// These lists are copies made in the constructor, so later changes to the configuration's
        /// collections do not change what this engine scans.
        /// </summary>
        private readonly List<IpAddressRange> ipRanges;
        private readonly List<string> ipAddresses;
        private readonly List<Subnet> subnets;
        private readonly List<string> hostNames;
        private readonly List<string> doNotScanList;
        private readonly List<Credential> validCredentials;

        /// <summary>
        /// Must be non-null and have non-null SelectedCredentials and SelectedUris, because
        /// CreatePlugins calls Any on both.
        /// </summary>
        private readonly Models.VimDiscoveryPluginConfiguration vimConfiguration;

        private readonly DataAccessorsFactoryBase factory;
        private readonly bool disableICMP;

        /// <summary>
        /// A static constructor runs once, before the type is first used, so ServiceLocator exists
        /// before CreatePlugins adds services to it.
        /// </summary>
        static DiscoveryEngine()
        {
            ServiceLocator.Initialize(new ServiceContainer());
        }

        /// <summary>
        /// Stays null until RunDiscovery assigns it.
        /// </summary>
        public IList<DiscoveryPluginItem> PluginItems { get; private set; }

        /// <summary>
        /// Every configuration collection except DoNotScanIPs must be non-null, because the List
        /// copy constructor throws ArgumentNullException on null; a null DoNotScanIPs becomes an
        /// empty list.
        /// </summary>
        public DiscoveryEngine(NTMDiscoveryJobConfiguration configuration, DataAccessorsFactoryBase factory)
        {
            ipRanges = new List<IpAddressRange>(configuration.IPRanges);
            ipAddresses = new List<string>(configuration.IPAddresses);
            hostNames = new List<string>(configuration.HostNames);
            subnets = new List<Subnet>(configuration.Subnets);
            validCredentials = new List<Credential>(configuration.ValidCredentials);
            vimConfiguration = configuration.VIMConfiguration;
            hopCount = configuration.HopCount;
            this.factory = factory;
            disableICMP = configuration.DisableICMP;
            doNotScanList = configuration.DoNotScanIPs != null ? new List<string>(configuration.DoNotScanIPs) : new List<string>();
        }

        /// <summary>
        /// Plugins are built before the job description, because the description is assembled from
        /// each plugin item's configuration and callback.
        /// </summary>
        public IDiscoveryRun RunDiscovery(EventHandler<DiscoveryStatusArgs> onDiscoveryChange)
        {
            PluginItems = CreatePlugins();
            var jobDescription = CreateJobDescription(PluginItems);
            // Both lambdas are evaluated only when the starter invokes them; the second reads
            // PluginItems at that moment.
            var discoveryJobStarter = new DiscoveryJobStarter(() => jobDescription, () => PluginItems.Select(item => item.Plugin).ToList());
            return discoveryJobStarter.StartDiscovery(onDiscoveryChange);
        }

        private OrionDiscoveryJobDescription CreateJobDescription(IList<DiscoveryPluginItem> discoveryPlugins)
        {
            const int networkEngineId = 1;
            // Timeouts are read as millisecond counts, so a value of 5000 for NtmICMPTimeout
            // becomes a 5-second TimeSpan.
            var jobDescription = new OrionDiscoveryJobDescription()
            {
                DisableICMP = disableICMP,
                EngineId = networkEngineId,
                HopCount = hopCount,
                IcmpTimeout = TimeSpan.FromMilliseconds(ConfigReader.ReadConfiguration<int>("NtmICMPTimeout", int.Parse, 5000)),
                ProfileId = 1,
                SnmpConfiguration = new DiscoveryCommonSnmpConfiguration
                {
                    MaxSnmpReplies = ConfigReader.ReadConfiguration<int>("NtmMaxSnmpReplies", int.Parse, 5),
                    SnmpTimeout = TimeSpan.FromMilliseconds(ConfigReader.ReadConfiguration<int>("NtmSnmpTimeout", int.Parse, 3000)),
                    SnmpRetries = ConfigReader.ReadConfiguration<int>("NtmSnmpRetries", int.Parse, 0),
                    SnmpPort = ConfigReader.ReadConfiguration<uint>("NtmSnmpPort", uint.Parse, 161),
                }
            };

            var configuration = new DiscoveryConfigurationBase
            {
                EngineId = networkEngineId,
                ProfileId = 1
            };
            // Every configuration must be in the shared container before the next loop runs,
            // because GetCorePluginJobDescription looks up its CoreDiscoveryPluginConfiguration in
            // that container and throws if the lookup returns null.
            foreach (var configBase in discoveryPlugins.Select(item => item.Configuration))
            {
                configuration.AddDiscoveryPluginConfiguration(configBase);
            }

            foreach (var item in discoveryPlugins)
            {
                // The core item builds its description from the container; the VMware, NPM and
                // Hyper-V callbacks ignore it and return descriptions already built in
                // CreatePlugins.
                var mm = item.GetJobDescription(configuration);
                jobDescription.DiscoveryPluginJobDescriptions.Add(mm);
            }

            return jobDescription;
        }

        private VimDiscoveryPluginJobDescription CreateVimDiscoveryPluginJobDescription(Models.VimDiscoveryPluginConfiguration vimCfg)
        {
            // VMware discovery is disabled when either the credential list or the URI list is
            // empty, because it needs both. CreatePlugins applies the same test so the plugin
            // configuration and the job description agree.
            if (!vimCfg.SelectedCredentials.Any() || !vimCfg.SelectedUris.Any())
            {
                return new VimDiscoveryPluginJobDescription
                {
                    IsDiscoveryForVimEnabled = false
                };
            }
            var vimJobDescription = new VimDiscoveryPluginJobDescription
            {
                IsDiscoveryForVimEnabled = true,
                ProbeTimeout = vimCfg.ProbeTimeout
            };

            // Cast throws InvalidCastException if any selected credential is not a
            // UsernamePasswordCredential; a credential without an ID gets -1.
            vimJobDescription.SelectedVmWareCredentials = vimCfg.SelectedCredentials
                .Cast<UsernamePasswordCredential>()
                .Select(selectedCredential => new VimCredentials()
                {
                    Id = selectedCredential.ID ?? -1, Login = selectedCredential.Username, Password = selectedCredential.Password
                })
                .ToList();
            IVimUriDataAccessor uriDal = factory.GetDataAccessor<IVimUriDataAccessor>();
            // URIs are saved before they are read back, so the job description carries the Id
            // values held by the data accessor.
            uriDal.SaveServiceUris(vimCfg.SelectedUris.ToList());
            var uriWithIds = uriDal.GetUris();
            vimJobDescription.WebServiceURIs = uriWithIds.Select(selectedUri => new VimServiceUri
            {
                Id = selectedUri.Id,
                Uri = selectedUri.Uri
            }).ToList();

            return vimJobDescription;
        }

        private IList<DiscoveryPluginItem> CreatePlugins()
        {
            var addressRanges = ipRanges.Select(item => new IPAddressRange()
            {
                RangeBegin = item.Start,
                RangeEnd = item.End
            })
            .ToList();

            var corePluginAdapter = new CoreDiscoveryPluginAdapter
            {
                StorageManagerOutput = new CoreDiscoveryPluginStore(factory)
            };
            // The bulk list is built from explicit addresses first, then addresses from host
            // names, then every address from the ranges and subnets.
            var targetIPAddresses = new List<string>(ipAddresses);
            targetIPAddresses.AddRange(SubnetHelper.GetIPsFromHostNames(hostNames));
            targetIPAddresses.AddRange(SubnetHelper.GetAllIPsFromIPRanges(addressRanges));
            targetIPAddresses.AddRange(SubnetHelper.GetAllIPsFromSubnets(subnets));
            var ipToExclude = SubnetHelper.GetAllIPsFromText(doNotScanList.ToArray());

            // AddressRange and SubnetList are left empty because ranges and subnets are already
            // expanded into BulkList. EnumerateNetworkTargets therefore produces only single-IP
            // targets for this engine.
            var corePluginCfg = new CoreDiscoveryPluginConfiguration
            {
                WmiRetries = ConfigReader.ReadConfiguration<int>("NtmWmiRetries", int.Parse, 3),
                WmiRetryInterval = TimeSpan.FromMilliseconds(ConfigReader.ReadConfiguration<int>("NtmWmiRetryInterval", int.Parse, 1000)),
                AddressRange = new List<IPAddressRange>(),
                IsBack = false,
                SubnetList = new List<Subnet>(),
                SharedCredentials = new SortedList<int, int>(),
                Credentials = new SerializableCredentialList(validCredentials),
                BulkList = targetIPAddresses.Except(ipToExclude).Distinct().ToList()
            };

            var npmPluginAdapter = new NPMDiscoveryPluginAdapter(new NPMDiscoveryPluginStore(factory));
            var npmPluginCfg = new NPMDiscoveryPluginConfiguration();
            var npmJobDescription = new NPMDiscoveryPluginJobDescription();

            var hyperVPluginAdapter = new HyperVDiscoveryPluginAdapter();            
            var hyperVPluginCfg = new HyperVDiscoveryPluginConfiguration();
            var jobDescription = new HyperVDiscoveryPluginJobDescription();

            var vmwarePluginAdapter = new VmWareDiscoveryPluginAdapter();
            ValteMex.VIM.Common.Configuration.VimDiscoveryPluginConfiguration vimPluginCfg;

            if (!vimConfiguration.SelectedCredentials.Any() || !vimConfiguration.SelectedUris.Any())
            {
                vimPluginCfg = new ValteMex.VIM.Common.Configuration.VimDiscoveryPluginConfiguration
                {
                    IsDiscoveryForVimEnabled = false
                };
            }
            else
            {
                vimPluginCfg = new ValteMex.VIM.Common.Configuration.VimDiscoveryPluginConfiguration
                {
                    IsDiscoveryForVimEnabled = true,
                    SelectedVmWareCredentials = vimConfiguration.SelectedCredentials
                        .Select(item => (long)(item.ID ?? -1)).ToList()
                };
            }

            var vimJobDescription = CreateVimDiscoveryPluginJobDescription(vimConfiguration);

            var vimDal = factory.GetDataAccessor<IVimDataAccessor>();
            var uriDal = factory.GetDataAccessor<IVimUriDataAccessor>();
            // The VIM accessors are registered after the VMware job description is built; the
            // registered instances come from the same factory as the plugin stores.
            ServiceLocator.AddOrReplaceService<IVimDiscoveryDAL>(vimDal);
            ServiceLocator.AddOrReplaceService<IServiceURIDAL>(uriDal);

            // Only the core item computes its job description from the configuration container;
            // the other three items return the prebuilt objects captured by their lambdas.
            return new List<DiscoveryPluginItem>
            {
                new DiscoveryPluginItem(corePluginAdapter, corePluginCfg, GetCorePluginJobDescription),
                new DiscoveryPluginItem(vmwarePluginAdapter, vimPluginCfg, (discCfg) => vimJobDescription), 
                new DiscoveryPluginItem(npmPluginAdapter, npmPluginCfg, (disCfg) => npmJobDescription),
                new DiscoveryPluginItem(hyperVPluginAdapter, hyperVPluginCfg,(pluginCfg)=>jobDescription),
            };
        }

        private DiscoveryPluginJobDescriptionBase GetCorePluginJobDescription(DiscoveryConfigurationBase discoveryConfiguration)
        {
            var configuration = discoveryConfiguration
                .GetDiscoveryPluginConfiguration<CoreDiscoveryPluginConfiguration>();
            // Thrown when the container holds no CoreDiscoveryPluginConfiguration.
            if (configuration == null)
            {
                throw new ArgumentNullException("discoveryConfiguration");
            }

            var coreJobDescription = new CoreDiscoveryPluginJobDescription
            {
                Targets = EnumerateNetworkTargets(configuration)
            };
            // Credentials and the WMI retry settings pass through unchanged from the configuration
            // into the job description.
            configuration.Credentials.ForEach(c => coreJobDescription.Credentials.Add(c));
            coreJobDescription.WmiRetries = configuration.WmiRetries;
            coreJobDescription.WmiRetryInterval = configuration.WmiRetryInterval;
            coreJobDescription.WmiAutoCorrectRDNSInconsistency = ConfigReader.ReadConfiguration<bool>("NtmWMI_AutoCorrectRDNSInconsistency", bool.Parse, false);

            return coreJobDescription;

        }

        public static List<DiscoveryTargetBase> EnumerateNetworkTargets(CoreDiscoveryPluginConfiguration configuration)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            // All three lists must exist even when empty, because each one is read through Count
            // below.
            if (configuration.AddressRange == null)
            {
                throw new NullReferenceException("configuration.AddressRange");
            }

            if (configuration.BulkList == null)
            {
                throw new NullReferenceException("configuration.BulkList");
            }

            if (configuration.SubnetList == null)
            {
                throw new NullReferenceException("configuration.SubnetList");
            }
            var targets = new List<DiscoveryTargetBase>();
            if (configuration.AddressRange.Count > 0)
            {
                foreach (IPAddressRange range in configuration.AddressRange)
                {
                    targets.Add(new IpRangeTarget(range.RangeBegin, range.RangeEnd));
                }
            }
            if (configuration.SubnetList.Count > 0)
            {
                // Only subnets marked Selected become targets; unselected ones are skipped.
                foreach (Subnet subnet in configuration.SubnetList.Where(s => s.Selected))
                {
                    targets.Add(new SubnetTarget(subnet.SubnetIP, subnet.SubnetMask));
                }
            }
            if (configuration.BulkList.Count > 0)
            {
                //Default AddressFamily
                var inAddressFamilyPreference = AddressFamily.InterNetwork;
                try
                {
                    if (Convert.ToInt32("4") == 6)
                    {
                        inAddressFamilyPreference = AddressFamily.InterNetworkV6;
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("Unable to recieve prefered ip resolution setting", ex);
                }
                foreach (string bulk in configuration.BulkList)
                {
                    IPAddress address;
                    // A literal address becomes a target directly, without a DNS lookup.
                    if (IPAddress.TryParse(bulk, out address))
                    {
                        targets.Add(new SingleIpTarget { IP = address });
                        continue;
                    }

                    // A host name is resolved through DNS. A failed lookup, or a GetHostAddress
                    // throw when no usable address comes back, is logged and only that entry is
                    // skipped, so the remaining entries are still processed.
                    try
                    {
                        //Resolve ip address
                        var ipAddressList = Dns.GetHostAddresses(bulk);
                        // Passing null for oldAddress means no earlier choice is kept; selection
                        // relies only on the family preference and the address filters.
                        targets.Add(new SingleIpTarget { IP = GetHostAddress(ipAddressList, inAddressFamilyPreference, null) });
                    }
                    catch (Exception ex)
                    {
                        Log.Error($"Unable resolve [{bulk}]", ex);
                    }
                }
                return targets;
            }
            return targets;
        }

        public static IPAddress GetHostAddress(IEnumerable<IPAddress> addresses, AddressFamily preferredAddressFamily,
            IPAddress oldAddress)
        {
            if (addresses == null)
            {
                throw new ArgumentNullException(nameof(addresses));
            }

            // The query is lazy, so the Count, Contains and First calls below each re-enumerate
            // addresses.
            var ipAddresses = addresses.Where(ipaddress => ipaddress.AddressFamily == preferredAddressFamily);
            if (ipAddresses.Count() == 0)
            {
                ipAddresses = addresses.Where(
                    ipaddress =>
                        ipaddress.AddressFamily == AddressFamily.InterNetwork ||
                        ipaddress.AddressFamily == AddressFamily.InterNetworkV6);
            }

            IPAddress ip = null;
            if (ipAddresses.Count() > 0)
            {
                if (oldAddress != null && ipAddresses.Contains(oldAddress))
                {
                    ip = oldAddress;
                }
                else if (ipAddresses.First().AddressFamily == AddressFamily.InterNetwork)
                {
                    ip = ipAddresses.First();
                }
                else
                {
                    //Get non ipv6 linklocal address
                    ip = ipAddresses.FirstOrDefault(
                        ipaddress =>
                            !(ipaddress.IsIPv6LinkLocal || ipaddress.IsIPv6SiteLocal || ipaddress.IsIPv6Multicast));

                    if (ip == null)
                    {
                        //Since no ipv6 sitelocal address is found use linklocal
                        ip = ipAddresses.FirstOrDefault(ipaddress => !(ipaddress.IsIPv6LinkLocal || ipaddress.IsIPv6Multicast));
                    }

                    if (ip == null)
                    {
                        //Since no ipv6 linklocal address too is found don't filter
                        ip = ipAddresses.FirstOrDefault(ipaddress => !ipaddress.IsIPv6Multicast);
                    }
                }
            }

            if (ip != null)
            {
                return ip;
            }
            // Reached when the input is empty, holds no IPv4 or IPv6 address, or holds only IPv6
            // multicast addresses.
            throw new Exception("Unable to get an IP address");
        }
    }
}
