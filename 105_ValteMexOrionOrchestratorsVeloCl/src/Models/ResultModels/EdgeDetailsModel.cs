/*
 * Maps the JSON for one edge device onto plain classes for Json.NET, each property naming its JSON
 * key. VeloCloudEdgeHelper reads SelfMacAddress and Links, plus the routed-interface, management
 * and LAN CIDR strings nested under Configuration. Only Links is created up front. Every other
 * reference, array and nullable date stays null when its key is absent or null, and value-typed
 * fields such as Id or IsLive fall back to zero or false.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api.Models.ResultModels
{
  public class EdgeDetailsModel
  {
    [JsonProperty("id")]
    public int Id { get; set; }

    /// <summary>
    /// The timestamps are nullable, so a null or missing date leaves them null rather than failing
    /// to convert.
    /// </summary>
    [JsonProperty("created")]
    public DateTime? Created { get; set; }

    [JsonProperty("enterpriseId")]
    public int EnterpriseId { get; set; }

    [JsonProperty("siteId")]
    public int SiteId { get; set; }

    [JsonProperty("activationKey")]
    public string ActivationKey { get; set; }

    /// <summary>
    /// The expiry is kept as raw text and not parsed as a date.
    /// </summary>
    [JsonProperty("activationKeyExpires")]
    public string ActivationKeyExpires { get; set; }

    [JsonProperty("activationState")]
    public string ActivationState { get; set; }

    [JsonProperty("activationTime")]
    public DateTime? ActivationTime { get; set; }

    [JsonProperty("softwareVersion")]
    public string SoftwareVersion { get; set; }

    [JsonProperty("buildNumber")]
    public string BuildNumber { get; set; }

    [JsonProperty("factorySoftwareVersion")]
    public string FactorySoftwareVersion { get; set; }

    [JsonProperty("factoryBuildNumber")]
    public string FactoryBuildNumber { get; set; }

    [JsonProperty("softwareUpdated")]
    public string SoftwareUpdated { get; set; }

    [JsonProperty("selfMacAddress")]
    public string SelfMacAddress { get; set; }

    [JsonProperty("deviceId")]
    public string DeviceId { get; set; }

    [JsonProperty("logicalId")]
    public string LogicalId { get; set; }

    [JsonProperty("serialNumber")]
    public string SerialNumber { get; set; }

    [JsonProperty("modelNumber")]
    public string ModelNumber { get; set; }

    [JsonProperty("deviceFamily")]
    public string DeviceFamily { get; set; }

    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("dnsName")]
    public string DnsName { get; set; }

    [JsonProperty("description")]
    public string Description { get; set; }

    /// <summary>
    /// Both alert fields are numeric flags, not booleans, so any integer value is kept as given.
    /// </summary>
    [JsonProperty("alertsEnabled")]
    public int AlertsEnabled { get; set; }

    [JsonProperty("operatorAlertsEnabled")]
    public int OperatorAlertsEnabled { get; set; }

    [JsonProperty("edgeState")]
    public string EdgeState { get; set; }

    [JsonProperty("edgeStateTime")]
    public DateTime? EdgeStateTime { get; set; }

    [JsonProperty("isLive")]
    public bool IsLive { get; set; }

    [JsonProperty("systemUpSince")]
    public DateTime? SystemUpSince { get; set; }

    [JsonProperty("serviceUpSince")]
    public DateTime? ServiceUpSince { get; set; }

    [JsonProperty("lastContact")]
    public DateTime? LastContact { get; set; }

    [JsonProperty("serviceState")]
    public string ServiceState { get; set; }

    [JsonProperty("endpointPkiMode")]
    public string EndpointPkiMode { get; set; }

    [JsonProperty("haState")]
    public string HaState { get; set; }

    [JsonProperty("haPreviousState")]
    public string HaPreviousState { get; set; }

    [JsonProperty("haLastContact")]
    public DateTime? HaLastContact { get; set; }

    [JsonProperty("haSerialNumber")]
    public string HaSerialNumber { get; set; }

    [JsonProperty("modified")]
    public DateTime? Modified { get; set; }

    [JsonProperty("customInfo")]
    public string CustomInfo { get; set; }

    [JsonProperty("configuration")]
    public EdgeConfiguration Configuration { get; set; }

    /// <summary>
    /// There is no setter, so Json.NET fills the list created in the constructor. That keeps Links
    /// non-null even when the key is missing.
    /// </summary>
    [JsonProperty("links")]
    public IList<EdgeLink> Links { get; }

    public EdgeDetailsModel()
    {
      Links = new List<EdgeLink>();
    }
  }

  /// <summary>
  /// Its module array may be null, and its entries may be null. GetEdgeIps guards both cases.
  /// </summary>
  public class EdgeEnterprise
  {

    [JsonProperty("modules")]
    public EdgeModule[] Modules { get; set; }

  }

  public class EdgeInterface
  {

    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("type")]
    public string Type { get; set; }

    [JsonProperty("disabled")]
    public bool Disabled { get; set; }

    [JsonProperty("portMode")]
    public string PortMode { get; set; }

    /// <summary>
    /// The array is null when the key is missing.
    /// </summary>
    [JsonProperty("vlanIds")]
    public int[] VlanIds { get; set; }

  }

  /// <summary>
  /// The LAN networks supply CIDR strings to the IP list. The interfaces are not read by
  /// VeloCloudEdgeHelper.
  /// </summary>
  public class EdgeLan
  {

    [JsonProperty("networks")]
    public EdgeNetwork[] Networks { get; set; }

    [JsonProperty("interfaces")]
    public EdgeInterface[] Interfaces { get; set; }

  }

  public class EdgeLink
  {

    /// <summary>
    /// The JSON key "internalId" is mapped to a property named DeviceId.
    /// </summary>
    [JsonProperty("internalId")]
    public string DeviceId { get; set; }

    [JsonProperty("interface")]
    public string Interface { get; set; }

    /// <summary>
    /// Empty or missing values are skipped by GetEdgeIps, and empty MAC values are skipped by
    /// GetEdgeMacAddresses.
    /// </summary>
    [JsonProperty("ipAddress")]
    public string IpAddress { get; set; }

    [JsonProperty("macAddress")]
    public string MacAddress { get; set; }

    /// <summary>
    /// The JSON key "isp" maps to Provider.
    /// </summary>
    [JsonProperty("isp")]
    public string Provider { get; set; }

    [JsonProperty("state")]
    public string State { get; set; }

  }

  public class EdgeManagement
  {

    /// <summary>
    /// This value is taken as is, with no check that it holds a prefix length.
    /// </summary>
    [JsonProperty("cidrIp")]
    public string CidrIp { get; set; }

  }

  public class EdgeModule
  {

    /// <summary>
    /// This is the only module field read. Modules without it are dropped before IP collection.
    /// </summary>
    [JsonProperty("edgeSpecificData")]
    public EdgeSpecificData EdgeSpecificData { get; set; }

  }

  public class EdgeNetwork
  {

    /// <summary>
    /// The VLAN id is a non-nullable int, so a missing key gives 0.
    /// </summary>
    [JsonProperty("vlanId")]
    public int VlanId { get; set; }

    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("disabled")]
    public bool Disabled { get; set; }

    [JsonProperty("cidrIp")]
    public string CidrIp { get; set; }

  }

  public class EdgeRoutedInterface
  {

    [JsonProperty("addressing")]
    public EdgeAddressing Addressing { get; set; }
  }

  /// <summary>
  /// It is the source of three of the four IP groups in GetEdgeIps: routed interfaces, management
  /// and LAN networks.
  /// </summary>
  public class EdgeSpecificData
  {
    [JsonProperty("routedInterfaces")]
    public EdgeRoutedInterface[] RoutedInterfaces { get; set; }

    [JsonProperty("management")] 
    public EdgeManagement Management { get; set; }

    [JsonProperty("lan")]
    public EdgeLan Lan { get; set; }
  }
}
