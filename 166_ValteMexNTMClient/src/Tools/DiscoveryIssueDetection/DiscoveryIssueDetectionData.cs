/*
 * Describes a discovery results XML document for XmlSerializer. The discoveryResults root holds
 * repeated discoveryResultItem elements. Each item carries start time and DiscoveryLastFor text
 * plus repeated discoveryDetailsItem elements, which give a node's name, IP, hostname, pollers and
 * activity flow. Constructors create empty lists and a new ActivityFlow so freshly built objects
 * can be filled without null checks.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ValteMex.NTM.Client.Tools.DiscoveryIssueDetection
{
	[Serializable]
	[XmlRoot("discoveryResults")]
	public class DiscoveryIssueDetectionData
	{
		public DiscoveryIssueDetectionData()
		{
            ResultItems = new List<DiscoveryResultItem>();
		}

        /// <summary>
        /// XmlElement on a list writes each entry as a repeated sibling element, with no wrapping
        /// element around them.
        /// </summary>
        [XmlElement("discoveryResultItem")]
        public List<DiscoveryResultItem> ResultItems { get; set; }
	}

    [Serializable]
    public class DiscoveryResultItem
    {
        public DiscoveryResultItem()
        {
            DiscoveryDetailsItems = new List<DiscoveryDetailsItem>();
        }

        [XmlElement("discoverystarttime")]
        public string DiscoveryStartTime { get; set; }

        [XmlElement("discoverylastfor")]
        public string DiscoveryLastFor { get; set; }

        [XmlElement("discoveryDetailsItem")]
        public List<DiscoveryDetailsItem> DiscoveryDetailsItems { get; set; }
    }
    
    [Serializable]
    public class DiscoveryDetailsItem
    {
        public DiscoveryDetailsItem()
        {
            ActivityFlow = new ActivityFlow();
        }

        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("ip")]
        public string Ip { get; set; }

        [XmlElement("hostname")]
        public string HostName { get; set; }

        [XmlElement("nodePollers")]
        public string NodePollers { get; set; }

        [XmlElement("activityFlow")]
        public ActivityFlow ActivityFlow { get; set; }
        
    }
}
