using System;
using System.Threading.Tasks;
using ValteMex.Orion.Orchestrators.Meraki.Common.Enums;
using ValteMex.Orion.Orchestrators.Meraki.Common.Models;
using ValteMex.Orion.Orchestrators.Meraki.Common.Models.L2;

namespace ValteMex.Orion.Orchestrators.Meraki.Api
{
    /// <summary>
    /// Client API interface
    /// </summary>
    public interface IClientAPI
    {
        /// <summary>
        /// Return an Organization by it's Id
        /// </summary>
        /// <param name="organizationId"></param>
        /// <returns></returns>
        Task<Organization> GetOrganizationAsync(string organizationId);

        /// <summary>
        /// Get organizations
        /// </summary>
        /// <returns></returns>
        Task<Organization[]> GetOrganizationsAsync();

        /// <summary>
        /// Get networks of an organization
        /// </summary>
        /// <param name="organizationId"></param>
        /// <returns></returns>
        Task<Network[]> GetNetworksAsync(string organizationId);

        /// <summary>
        /// Get devices of a network
        /// </summary>
        /// <param name="networkId"></param>
        /// <returns></returns>
        Task<Device[]> GetDevicesAsync(string networkId);

        /// <summary>
        /// Get devices statuses in organization (req. page size filter)
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="productTypes"></param>
        /// <param name="startingAfterDevice"></param>
        /// <param name="itemsPerPage"></param>
        /// <returns></returns>
        Task<DeviceStatus[]> GetDeviceStatusesPerPageAsync(string organizationId,
            string[] productTypes = null, string startingAfterDevice = APIConstants.MinimalDeviceSerial,
            int itemsPerPage = APIConstants.DefaultPageSize);

        /// <summary>
        /// Get devices statuses in organization
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="productTypes"></param>
        /// <returns></returns>
        Task<DeviceStatus[]> GetDeviceStatusesAsync(string organizationId, string[] productTypes = null);

        /// <summary>
        /// Get all organization devices (req. page size filter)
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="startingAfterDevice"></param>
        /// <param name="itemsPerPage"></param>
        /// <returns></returns>
        Task<Device[]> GetOrganizationDevicesPerPageAsync(string organizationId, string startingAfterDevice = APIConstants.MinimalDeviceSerial, int itemsPerPage = APIConstants.DefaultPageSize);

        /// <summary>
        /// Get all organization devices
        /// </summary>
        /// <param name="organizationId"></param>
        /// <returns></returns>
        Task<Device[]> GetOrganizationDevicesAsync(string organizationId);

        /// <summary>
        /// Get clients seen by a device on an interface over a time range relative to the present time
        /// </summary>
        /// <param name="deviceSerialNo"></param>
        /// <param name="timeAgo">
        /// [Range 0 - 31]
        /// <example>31 days 0 hours</example>
        /// <example>relative time between 3 days and 31 days ago</example>
        /// <exception cref="ArgumentOutOfRangeException">will be thrown if timespan is out of despering range</exception>
        /// </param>
        /// <returns></returns>
        Task<Client[]> GetClientsAsync(string deviceSerialNo, TimeSpan timeAgo);

        /// <summary>
        /// Get Network clients
        /// </summary>
        /// <param name="networkId">Network id</param>
        /// <param name="timeAgo">[a, 31 days], in previous 31 days</param>
        /// <param name="recentDeviceConnection"></param>
        /// <returns></returns>
        Task<Client[]> GetNetworkClientsAsync(string networkId, TimeSpan timeAgo, DeviceConnection recentDeviceConnection = DeviceConnection.Wired);

        /// <summary>
        /// Get network clients per page
        /// </summary>
        /// <param name="networkId">Network id</param>
        /// <param name="timeAgo">[a, 31 days], in previous 31 days</param>
        /// <param name="startingAfterClient">Client mac address which has to be skipped on current page obtain clients</param>
        /// <param name="itemsPerPage">Items per page count [2-10000], default 1000</param>
        /// <param name="recentDeviceConnection">Filter clients by recent device connection</param>
        /// <returns></returns>
        Task<Client[]> GetNetworkClientsPerPageAsync(string networkId, long timeAgo, string startingAfterClient = APIConstants.MinimalClientId, 
            int itemsPerPage = APIConstants.DefaultPageSize, DeviceConnection recentDeviceConnection = DeviceConnection.Wired);

        /// <summary>
        /// Gets an aggregated overview of all LLDP and CDP information of all devices in the network.
        /// </summary>
        /// <param name="deviceSerialNo"></param>
        /// <returns></returns>
        Task<MerakiL2Connection> GetLldpCdpAsync(string deviceSerialNo);

        /// <summary>
        /// Returns the performance score of the device with this serial number.
        /// </summary>
        Task<PerformanceScore> GetDevicePerformanceScore(string deviceSerialNo);

        /// <summary>
        /// Returns the warm spare settings for the switch with this serial number.
        /// </summary>
        Task<WarmSpare> GetDeviceSwitchWarmSpare(string deviceSerialNo);

        # region APPLIANCE

        # region Uplinks

        /// <summary>
        /// Returns the uplink status of every Meraki MX and Z series appliances in the organization (req. page size filter)
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="startingAfterDevice"></param>
        /// <param name="itemsPerPage"></param>
        /// <returns></returns>
        Task<ApplianceUplinks[]> GetOrganizationApplianceUplinkStatusesPerPageAsync(string organizationId,string startingAfterDevice = APIConstants.MinimalDeviceSerial, int itemsPerPage = APIConstants.DefaultPageSize);

        /// <summary>
        /// Returns the uplink status of every Meraki MX and Z series appliances in the organization
        /// </summary>
        /// <param name="organizationId"></param>
        /// <returns></returns>
        Task<ApplianceUplinks[]> GetOrganizationApplianceUplinkStatusesAsync(string organizationId);

        # endregion

        # region VPN

        /// <summary>
        /// Return the VPN status of every Meraki MX and Z series appliances in the organization
        /// </summary>
        /// <param name="organizationId"></param>
        /// <returns></returns>
        Task<VpnStatus[]> GetOrganizationApplianceVpnStatusesAsync(string organizationId);

        # endregion VPN

        # region Interfaces(Ports)

        /// <summary>
        /// Get network warm spare settings
        /// </summary>
        /// <param name="networkId"></param>
        /// <returns></returns>
        Task<WarmSpare> GetNetworkApplianceWarmSpare(string networkId);

        /// <summary>
        /// Return ports of a network
        /// </summary>
        /// <param name="networkId"></param>
        /// <returns></returns>
        Task<AppliancePort[]> GetNetworkAppliancePortsAsync(string networkId);

        # endregion Interfaces(Port)

        #region Vlans
        /// <summary>
        /// Get network LANs details (only in case of non-VLAN network)|
        /// </summary>
        /// <param name="networkId"></param>
        /// <returns></returns>
        Task<ApplianceVlan[]> GetNetworkApplianceVlansAsync(string networkId);

        /// <summary>
        /// Returns the single LAN settings of a network; GetNetworkApplianceVlansAsync serves
        /// networks that use VLANs.
        /// </summary>
        Task<ApplianceLan> GetNetworkApplianceSingleLanAsync(string networkId);

        /// <summary>
        /// Get setting available for VLANs
        /// </summary>
        /// <param name="networkId"></param>
        /// <returns></returns>
        Task<ApplianceVlansSettings> GetNetworkApplianceVlansSettingsAsync(string networkId);

        #endregion Vlans

        #endregion APPLIANCE
    }
}
