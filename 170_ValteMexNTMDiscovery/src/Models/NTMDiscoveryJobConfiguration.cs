/*
 * Holds the settings for one discovery job as a data contract. These cover what to scan (ranges,
 * subnets, host names, addresses), what to skip, credentials, VIM plugin settings, hop count, an
 * ICMP switch and saving options.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.NTM.Data.Models;
using ValteMex.Orion.Topology.Common;

namespace ValteMex.NTM.Discovery.Models
{
    [DataContract(Name = "NTMDiscoveryJobConfiguration", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
    public class NTMDiscoveryJobConfiguration
    {
        /// <summary>
        /// Gives every list and the VIM configuration a non-null value, so callers can add to them
        /// directly; HopCount and DisableICMP keep their type defaults of 0 and false.
        /// DataContractSerializer does not run constructors, so these defaults do not fill members
        /// that are missing from deserialized data.
        /// </summary>
        public NTMDiscoveryJobConfiguration()
        {
            this.IPAddresses = new List<string>();
            this.IPRanges = new List<IpAddressRange>();
            this.ValidCredentials = new List<Credential>();
            this.VIMConfiguration = new VimDiscoveryPluginConfiguration();
            this.HostNames = new List<string>();
            this.Subnets = new List<Subnet>();            
            this.DiscoverySavingMode = 1;

            this.AutoMergingWithoutFilter = true;
            this.DoNotScanIPs = new List<string>();
        }

        [DataMember(Name = "IPRanges")]
        public List<IpAddressRange> IPRanges { get; set; }

        [DataMember(Name = "Subnets")]
        public List<Subnet> Subnets { get; set; }

        [DataMember(Name = "HostNames")]
        public List<string> HostNames { get; set; }

        [DataMember(Name = "IPAddresses")]
        public List<string> IPAddresses { get; set; }

        [DataMember(Name = "DoNotScanIPs")]
        public List<string> DoNotScanIPs { get; set; }

        [DataMember(IsRequired = false, Name = "ValidCredentials")]
        public List<Credential> ValidCredentials { get; set; }

        [DataMember(Name = "VIMConfiguration")]
        public VimDiscoveryPluginConfiguration VIMConfiguration { get; set; }

        [DataMember(Name = "HopCount")]
        public int HopCount { get; set; }

        [DataMember(Name = "DisableICMP")]
        public bool DisableICMP { get; set; }

        [DataMember(Name = "Name")]
        public string Name { get; set; }

        [DataMember(Name = "DiscoverySavingMode")] 
        public int DiscoverySavingMode { get; set; }

        /// <summary>
        /// No Name is given, so the contract name is the property name, AutoMergingWithoutFilter.
        /// </summary>
        [DataMember]
        public bool AutoMergingWithoutFilter { get; set; }
    }
}
