/*
 * Gathers the addresses an edge device can be reached or identified by. The IPs come from its link
 * addresses plus the routed-interface, management and LAN CIDR values in its configuration
 * modules, with duplicates removed. The MACs are its own address followed by each link's address,
 * all with the separators stripped.
 */
using ValteMex.Orion.Orchestrators.VeloCloud.Api.Models.ResultModels;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api.Models.Helpers
{
  public class VeloCloudEdgeHelper : IVeloCloudEdgeHelper
  {
    /// <summary>
    /// We don't have direct information about IP addreses that device uses. 
    /// Let's collect IPs from information related to that device.
    ///
    /// Collected IP addresses can be used as a data path to that device or for exclusion purposes.
    /// </summary>
    public IEnumerable<string> GetEdgeIps(EdgeDetailsModel edgeDevice)
    {
      var ipAddresses = new List<string>();
      // Links is created in the model's constructor, so it can be tested without a null check.
      // Entries inside it may still be null and are filtered out.
      if (edgeDevice.Links.Any())
      {
        ipAddresses.AddRange(edgeDevice.Links.Where(l => string.IsNullOrEmpty(l?.IpAddress) == false).Select(l => l.IpAddress));
      }

      // Each step is null-conditional, so a missing configuration, enterprise or module list
      // yields null. The query is lazy and is re-enumerated by each of the three AddRange calls
      // below.
      var specificData = edgeDevice.Configuration?.Enterprise?.Modules?.Where(m => m?.EdgeSpecificData != null).Select(m => m.EdgeSpecificData);
      if (specificData != null && specificData.Any())
      {
        ipAddresses.AddRange(specificData.Where(d => d.RoutedInterfaces != null).SelectMany(d => d.RoutedInterfaces)
          .Where(i => string.IsNullOrEmpty(i?.Addressing?.CidrIp) == false).Select(i => i.Addressing.CidrIp));

        ipAddresses.AddRange(specificData.Where(d => string.IsNullOrEmpty(d?.Management?.CidrIp) == false).Select(d => d.Management.CidrIp));
        ipAddresses.AddRange(specificData.Where(d => d.Lan?.Networks != null).SelectMany(d => d.Lan.Networks)
          .Where(n => string.IsNullOrEmpty(n?.CidrIp) == false).Select(n => n.CidrIp));
      }

      return ipAddresses.Distinct();
    }

    public IEnumerable<string> GetEdgeMacAddresses(EdgeDetailsModel edgeDevice)
    {
      // The device's own MAC is always the first entry. A null SelfMacAddress stays null there,
      // and duplicates are not removed.
      var macAddresses = new List<string>() {NormalizeMacFormat(edgeDevice.SelfMacAddress)};
      if (edgeDevice.Links.Any())
      {
        macAddresses.AddRange(edgeDevice.Links.Where(l => string.IsNullOrEmpty(l?.MacAddress) == false).Select(l => NormalizeMacFormat(l.MacAddress)));
      }

      return macAddresses;
    }

    public string NormalizeMacFormat(string mac)
    {
      // Only colons, dots and hyphens are removed and case is unchanged. For example,
      // "00:1a-2B.3c" becomes "001a2B3c", and null returns null.
      return mac?.Replace(":", "")
        .Replace(".", "")
        .Replace("-", "");
    }

  }
}
