/*
 * Holds a flat set of string properties that XmlSerializer maps to and from child elements,
 * pairing each probe, detection or inventory-step value with a text property whose element name
 * adds the suffix Comment. The class has no logic: reading and writing happen wherever an
 * XmlSerializer is built for this type, which relies on the implicit public parameterless
 * constructor and public setters. An element missing on read leaves its property null, and a null
 * property is left out when writing.
 */
using System;
using System.Xml.Serialization;

namespace ValteMex.NTM.Client.Tools.DiscoveryIssueDetection
{
  /// <summary>
  /// Serializable affects runtime serializers only; XmlSerializer ignores it and goes by the
  /// XmlElement attributes below.
  /// </summary>
  [Serializable]
  public class ActivityFlow
  {
    /// <summary>
    /// XML element names are case-sensitive and separate from property names, so renaming a
    /// property is harmless but changing this string stops existing documents from filling it.
    /// </summary>
    [XmlElement("icmpprobe")]
    public string IcmpProbe { get; set; }

    [XmlElement("icmpprobeComment")]
    public string IcmpProbeComment { get; set; }

    [XmlElement("snmpprobe")]
    public string SnmpProbe { get; set; }

    [XmlElement("snmpprobeComment")]
    public string SnmpProbeComment { get; set; }

    [XmlElement("wmiprobe")]
    public string WmiProbe { get; set; }

    [XmlElement("wmiprobeComment")]
    public string WmiProbeComment { get; set; }

    [XmlElement("vimdetection")]
    public string VimDetection { get; set; }

    [XmlElement("vimdetectionComment")]
    public string VimDetectionComment { get; set; }
    
    /// <summary>
    /// Each Comment element keeps a capital C after the lowercase base name, and input must match
    /// that casing exactly.
    /// </summary>
    [XmlElement("ntmhypervdetection")]
    public string NtmHyperVDetection { get; set; }

    [XmlElement("ntmhypervdetectionComment")]
    public string NtmHyperVDetectionComment { get; set; }
    
    [XmlElement("dnsresolver")]
    public string DnsResolver { get; set; }

    [XmlElement("dnsresolverComment")]
    public string DnsResolverComment { get; set; }

    [XmlElement("icmpnodeinventorystep")]
    public string IcmpNodeInventoryStep { get; set; }

    [XmlElement("icmpnodeinventorystepComment")]
    public string IcmpNodeInventoryStepComment { get; set; }

    [XmlElement("nodedetailssnmpinventorystep")]
    public string NodeDetailsSnmpInventoryStep { get; set; }

    [XmlElement("nodedetailssnmpinventorystepComment")]
    public string NodeDetailsSnmpInventoryStepComment { get; set; }

    [XmlElement("routersnmpinventorystep")]
    public string RouterSnmpInventoryStep { get; set; }

    [XmlElement("routersnmpinventorystepComment")]
    public string RouterSnmpInventoryStepComment { get; set; }

    [XmlElement("layer2topologyinventorystep")]
    public string Layer2TopologyInventoryStep { get; set; }

    [XmlElement("layer2topologyinventorystepComment")]
    public string Layer2TopologyInventoryStepComment { get; set; }

    [XmlElement("layer3topologyinventorystep")]
    public string Layer3TopologyInventoryStep { get; set; }

    [XmlElement("layer3topologyinventorystepComment")]
    public string Layer3TopologyInventoryStepComment { get; set; }

    [XmlElement("ntmrouterinventorystep")]
    public string NtmRouterInventoryStep { get; set; }

    [XmlElement("ntmrouterinventorystepComment")]
    public string NtmRouterInventoryStepComment { get; set; }

    [XmlElement("technologysnmpinventorystep")]
    public string TechnologySnmpInventoryStep { get; set; }

    [XmlElement("technologysnmpinventorystepComment")]
    public string TechnologySnmpInventoryStepComment { get; set; }

    [XmlElement("interfacessnmpinventorystep")]
    public string InterfacesSnmpInventoryStep { get; set; }

    [XmlElement("interfacessnmpinventorystepComment")]
    public string InterfacesSnmpInventoryStepComment { get; set; }

    [XmlElement("spanningtreeinventorystep")]
    public string SpanningTreeInventoryStep { get; set; }

    /// <summary>
    /// A new step needs both a value and a Comment property, each with its own XmlElement name.
    /// </summary>
    [XmlElement("spanningtreeinventorystepComment")]
    public string SpanningTreeInventoryStepComment { get; set; }
  }
}
