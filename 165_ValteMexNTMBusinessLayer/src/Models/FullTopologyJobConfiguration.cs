/*
 * Holds the full topology job's serialized configuration: discovery-phase settings, polling global
 * settings with their planners, topology calculation settings and logging settings, with defaults
 * set by the constructor. ExtractCredentials moves the discovery credentials into an
 * NTMJobCredential and clears them from the configuration. ImportCredentials puts such a set back,
 * sending VIM username credentials to the VIM plugin's list and the rest to ValidCredentials. Both
 * methods first call ValidateProperties so the lists they use exist. The KnownType attributes let
 * DataContractSerializer read and write the derived credential and settings types held in
 * base-typed members.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ValteMex.NTM.Discovery.Models;
using ValteMex.NTM.JobSchedulingService.Contract;
using ValteMex.NTM.Pollers;
using ValteMex.NTM.Pollers.Planning;
using ValteMex.NTM.Pollers.Roles.VoIP;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.ICMP;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Orion.Pollers.Framework.WMI;
using ValteMex.NTM.Topology.Calculation.Models;

namespace ValteMex.NTM.BusinessLayer.Models
{
    [DataContract(Name = "FullTopologyJobConfiguration", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
    [KnownType(typeof(ValteMex.NTM.Data.Credentials.UsernameCredentials))]
    [KnownType(typeof(ValteMex.Orion.Core.Models.Credentials.SnmpCredentialsV2))]
    [KnownType(typeof(ValteMex.Orion.Core.Models.Credentials.SnmpCredentialsV3))]
    [KnownType(typeof(UdpGlobalSettings))]
    [KnownType(typeof(WmiGlobalSettings))]
    [KnownType(typeof(SnmpGlobalSettings))]
    [KnownType(typeof(IcmpGlobalSettings))]
    public class FullTopologyJobConfiguration
    {
        [DataMember(Name = "DiscoveryPhaseConfiguration")]
        public NTMDiscoveryJobConfiguration DiscoveryPhaseConfiguration { get; set; }

        [DataMember(Name = "PollingGlobalSettings")]
        public PollingConfiguration PollingGlobalSettings { get; set; }

        [DataMember(Name = "TopologyCalculationSettings")]
        public CalculationConfiguration TopologyCalculationSettings { get; set; }

        [DataMember(Name = "TopologyLoggingConfiguration")]
        public TopologyLoggingConfiguration TopologyLoggingConfiguration { get; set; }

        /// <summary>
        /// Defaults poll through SNMP, WMI, ICMP and UDP global settings with the node and
        /// interface planners. DataContractSerializer does not run this constructor when it
        /// deserializes, so loaded instances may hold nulls that ValidateProperties repairs.
        /// </summary>
        public FullTopologyJobConfiguration()
        {
            DiscoveryPhaseConfiguration = new NTMDiscoveryJobConfiguration();
            PollingGlobalSettings = new PollingConfiguration
            {
                GlobalSettings = new List<GlobalSettingsBase>
                {
                    new SnmpGlobalSettings(), 
                    new WmiGlobalSettings(), 
                    new IcmpGlobalSettings(),
                    new UdpGlobalSettings()
                },
                PollingPlanners = new List<string>
                {
                    KnownPollingPlanners.NodePollingPlanner,
                    KnownPollingPlanners.InterfacePollingPlanner
                }
            };
            TopologyCalculationSettings = new CalculationConfiguration();
            TopologyLoggingConfiguration = new TopologyLoggingConfiguration();
        }

        /// <summary>
        /// Extracts necessary credential data from the job
        /// configuration and converts it to the ntm credential contract type
        /// </summary>
        public NTMJobCredential ExtractCredentials()
        {
            // The result is assigned back because ValidateProperties returns a new instance when
            // the configuration is null.
            DiscoveryPhaseConfiguration = ValidateProperties(DiscoveryPhaseConfiguration);
            var cred = new NTMJobCredential();
            // The returned set lists the discovery credentials first, then the VIM ones;
            // ImportCredentials splits them again by IsVimCredential, not by this order.
            foreach (var credential in DiscoveryPhaseConfiguration.ValidCredentials)
            {
                cred.Credentials.Add(credential);
            }

            foreach (var credential in DiscoveryPhaseConfiguration.VIMConfiguration.SelectedCredentials)
            {
                cred.Credentials.Add(credential);
            }

            // Clearing leaves the configuration without credentials so it can be stored apart from
            // the returned set; a second call returns an empty set.
            DiscoveryPhaseConfiguration.ValidCredentials.Clear();
            DiscoveryPhaseConfiguration.VIMConfiguration.SelectedCredentials.Clear();

            return cred;
        }

        /// <summary>
        /// Adds to the existing lists without clearing them or removing duplicates, so importing
        /// the same set twice doubles the entries.
        /// </summary>
        public void ImportCredentials(NTMJobCredential cred)
        {
            DiscoveryPhaseConfiguration = ValidateProperties(DiscoveryPhaseConfiguration);
            foreach (var credential in cred.Credentials)
            {
                // Only username credentials flagged IsVimCredential go to the VIM list; SNMP and
                // non-VIM username credentials go to ValidCredentials.
                if (credential is Data.Credentials.UsernameCredentials)
                {
                    var usernamePasswordCredential = credential as Data.Credentials.UsernameCredentials;
                    if (usernamePasswordCredential.IsVimCredential)
                    {
                        DiscoveryPhaseConfiguration.VIMConfiguration.SelectedCredentials.Add(usernamePasswordCredential);
                    }
                    else
                    {
                        DiscoveryPhaseConfiguration.ValidCredentials.Add(usernamePasswordCredential);
                    }
                }
                else
                {
                    DiscoveryPhaseConfiguration.ValidCredentials.Add(credential);
                }
            }
        }

        /// <summary>
        /// Fills in missing lists and a missing VIM configuration in place and returns the same
        /// object. A null input is replaced by a new NTMDiscoveryJobConfiguration, which is
        /// returned without further checks.
        /// </summary>
        private NTMDiscoveryJobConfiguration ValidateProperties(NTMDiscoveryJobConfiguration discoveryPhaseConfiguration)
        {
            if (discoveryPhaseConfiguration == null)
            {
                discoveryPhaseConfiguration = new NTMDiscoveryJobConfiguration();
                return discoveryPhaseConfiguration;
            }
            if (discoveryPhaseConfiguration.ValidCredentials == null)
            {
                discoveryPhaseConfiguration.ValidCredentials = new List<Orion.Core.SharedCredentials.Credential>();
            }

            if (discoveryPhaseConfiguration.VIMConfiguration == null)
            {
                discoveryPhaseConfiguration.VIMConfiguration = new VimDiscoveryPluginConfiguration();
            }

            if (discoveryPhaseConfiguration.VIMConfiguration.SelectedCredentials == null)
            {
                discoveryPhaseConfiguration.VIMConfiguration.SelectedCredentials = new List<Orion.Core.SharedCredentials.Credential>();
            }
            return discoveryPhaseConfiguration;
        }
    }
}
