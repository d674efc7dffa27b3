using System;
using System.Linq;
using System.Threading.Tasks;
using ValteMex.Orion.Orchestrators.Meraki.Common;
using ValteMex.Orion.Orchestrators.Meraki.Common.Enums;
using ValteMex.Orion.Orchestrators.Meraki.Common.Models;
using ValteMex.Orion.Orchestrators.Meraki.Common.Models.L2;

namespace ValteMex.Orion.Orchestrators.Meraki.Api
{
    /// <summary>
    /// API for Meraki cloud communication.
    /// </summary>
    public class ClientAPI : IClientAPI
    {
        /// <summary>
        /// Lookback periods longer than this many days are clamped before being sent as the
        /// timespan query value.
        /// </summary>
        private const int daysInMonth = 31;
        /// <summary>
        /// 86400 seconds per day times 31 days gives 2,678,400 seconds, the largest timespan this
        /// class ever sends.
        /// </summary>
        private const long maxDaysAgoInSeconds = 86400L * daysInMonth;

        private readonly ICommunication communication;
        private readonly IOrchestratorsMerakiSettings settings;

        private readonly int defaultPageSize;

        /// <summary>Initializes a new instance of the <see cref="T:ValteMex.Orion.Orchestrators.Meraki.Api.ClientAPI"></see> class.</summary>
        public ClientAPI(ICommunication communication, IOrchestratorsMerakiSettings orchestratorsMerakiSettings)
        {
            this.communication = communication ?? throw new ArgumentNullException(nameof(communication));
            this.settings = orchestratorsMerakiSettings ?? throw new ArgumentNullException(nameof(orchestratorsMerakiSettings));

            // Page sizes outside 3 to 1000 fall back to 1000, so 0, 2 or 5000 all become 1000. The
            // paging loops rely on the size staying above zero. An empty page can then never equal
            // the page size, so they stop instead of reading the last item of an empty list.
            this.defaultPageSize = orchestratorsMerakiSettings.DefaultPageSize >= 3 && orchestratorsMerakiSettings.DefaultPageSize <= 1000
                ? orchestratorsMerakiSettings.DefaultPageSize
                : 1000;
        }

        /// <summary>
        ///   <para>Gets organization by ID (Return a single organization)</para>
        /// </summary>
        /// <param name="organizationId">
        ///   <para>The organization ID</para>
        /// </param>
        /// <returns>Returns a <see cref="T:ValteMex.Orion.Orchestrators.Meraki.Common.Models.Organization"/>.</returns>
        public Task<Organization> GetOrganizationAsync(string organizationId)
        {
            return communication.RequestAsync<Organization>($"organizations/{organizationId}");
        }

        /// <summary>
        /// Gets all Organizations where API Key has access to.
        /// </summary>
        /// <returns>Returns array of <see cref="Organization"/>s.</returns>
        public Task<Organization[]> GetOrganizationsAsync()
        {
            return communication.RequestAsync<Organization[]>("organizations/");
        }

        /// <summary>
        /// Gets all networks for specific organization.
        /// </summary>
        /// <param name="organizationId">The organization ID</param>
        /// <returns>Returns array of <see cref="Network"/>s</returns>
        public Task<Network[]> GetNetworksAsync(string organizationId)
        {
            return communication.RequestAsync<Network[]>($"organizations/{organizationId}/networks");
        }
        /// <summary>
        /// Gets all devices for specific network.
        /// </summary>
        /// <param name="networkId">The network ID.</param>
        /// <returns>Returns array of <see cref="Device"/>s.</returns>
        public Task<Device[]> GetDevicesAsync(string networkId)
        {
            return communication.RequestAsync<Device[]>($"networks/{networkId}/devices");
        }

        /// <summary>
        ///   <para>Gets the device network statuses and details of multiple devices in organization.</para>
        ///   <para>GET /organizations/{organizationId}/devices/statuses?productTypes[]=appliance.</para>
        /// </summary>
        /// <param name="organizationId">The organization ID.</param>
        /// <param name="productTypes">Device productTypes.</param>       
        /// <param name="startingAfterDevice">Fetch records after this value.</param>
        /// <param name="itemsPerPage">Items to fetch per page.</param>
        /// <returns>Returns array of <see cref="DeviceStatus"/>s.</returns>
        public Task<DeviceStatus[]> GetDeviceStatusesPerPageAsync(string organizationId, string[] productTypes = null, string startingAfterDevice = "0000-0000-0000", int itemsPerPage = 1000)
        {
            // Array.Sort reorders the caller's array in place. Sorting makes the same set of
            // product types, in any order, produce the same query string and therefore the same
            // cache identifier in Communication.
            if (productTypes != null)
            {
                Array.Sort(productTypes, StringComparer.InvariantCultureIgnoreCase);
            }
            // Only the single page after the given value is returned; further pages are not
            // followed here.
            return GetDeviceStatusesByBatchesAsync(organizationId, productTypes, startingAfterDevice, itemsPerPage);
        }

        /// <summary>
        /// Gets the device network statuses and details of multiple devices in organization.
        /// </summary>
        /// <param name="organizationId">The organization ID.</param>
        /// <param name="productTypes">Default device types to get. GET Device.ProductType values.</param>
        /// <returns>Returns array of <see cref="DeviceStatus"/>s.</returns>
        public Task<DeviceStatus[]> GetDeviceStatusesAsync(string organizationId, string[] productTypes = null)
        {
            if (productTypes != null)
            {
                Array.Sort(productTypes, StringComparer.InvariantCultureIgnoreCase);
            }
            // Unlike the per-page overload, this reads every page using the clamped default page
            // size rather than a caller-supplied one.
            return LoadAllDataAsync(organizationId, (orgId, startAfter, itemsPerPage) =>
            {
                // The lambda captures the already sorted product types, so every page request uses
                // the same filter in the same query order.
                return GetDeviceStatusesByBatchesAsync(orgId, productTypes, startAfter, itemsPerPage);
            });
        }

        /// <summary>
        /// Gets next batch of devices within an organization. The devices are returned in batches at the rate of 1000 per page
        /// </summary>
        /// <remarks>https://developer.cisco.com/meraki/api-v1/#!get-organization-devices</remarks>
        /// <param name="organizationId">The organization ID.</param>
        /// <param name="startingAfterDevice">Fetch records after this value.</param>
        /// <param name="itemsPerPage">Items to fetch per page.</param>
        /// <returns>Returns array of <see cref="Device"/>s.</returns>
        public Task<Device[]> GetOrganizationDevicesPerPageAsync(string organizationId, string startingAfterDevice = "0000-0000-0000", int itemsPerPage = 1000)
        {
            // startingAfter is the serial of the last device already read. The default value is
            // the same one LoadAllDataAsync sends for the first page.
            return communication.RequestAsync<Device[]>($"organizations/{organizationId}/devices?startingAfter={startingAfterDevice}&perPage={itemsPerPage}");
        }

        /// <summary>
        /// Get devices within an organization (all batches)
        /// </summary>
        /// <param name="organizationId">The organization ID.</param>
        /// <returns>Returns array of <see cref="Device"/>s.</returns>
        public Task<Device[]> GetOrganizationDevicesAsync(string organizationId)
        {
            // The method group fits because its first three parameters match the organization,
            // cursor and page size that LoadAllDataAsync passes.
            return LoadAllDataAsync(organizationId, GetOrganizationDevicesPerPageAsync);
        }

        /// <summary>
        /// Gets all clients for specific device.
        /// </summary>
        /// <param name="deviceSerialNo">The device serial number.</param>
        /// <param name="timeAgo">The lookback period.</param>
        /// <returns>Returns array of <see cref="Client"/>s.</returns>
        public Task<Client[]> GetClientsAsync(string deviceSerialNo, TimeSpan timeAgo)
        {
            // Spans above 31 days become 2,678,400 seconds. Shorter spans are truncated to whole
            // seconds, so 90.7 seconds is sent as 90. The comparison is strict, so exactly 31 days
            // already equals the maximum. A negative span is not clamped and is sent as a negative
            // number.
            long timAgoInSeconds = timeAgo.TotalDays > daysInMonth ? maxDaysAgoInSeconds : (long)timeAgo.TotalSeconds;
            return communication.RequestAsync<Client[]>($"devices/{deviceSerialNo}/clients?timespan={timAgoInSeconds}");
        }

        /// <summary>
        /// Gets all clients for specific network.
        /// </summary>
        /// <param name="networkId">The network ID.</param>
        /// <param name="timeAgo">The lookback period.</param>
        /// <param name="recentDeviceConnection">The wireless or wired device type</param>
        /// <returns>Returns array of <see cref="Client"/>s.</returns>
        public async Task<Client[]> GetNetworkClientsAsync(string networkId, TimeSpan timeAgo, DeviceConnection recentDeviceConnection = DeviceConnection.Wireless)
        {
            // This is the same clamp as in GetClientsAsync. The per-page method below takes
            // seconds, not a TimeSpan.
            long timAgoInSeconds = timeAgo.TotalDays > daysInMonth ? maxDaysAgoInSeconds : (long)timeAgo.TotalSeconds;
            Client[] deviceClients = await GetNetworkClientsPerPageAsync(networkId, timAgoInSeconds, itemsPerPage: defaultPageSize, recentDeviceConnection: recentDeviceConnection);
            
            var result = deviceClients.ToList();
            int numberOfItemsReturned = result.Count;
            // A full page means more may follow; a shorter or empty page ends the loop. With a
            // page size of 1000 and 2,500 clients, three requests return 1000, 1000 and 500. When
            // the total is an exact multiple of the page size, one extra request returns an empty
            // page.
            while (numberOfItemsReturned == defaultPageSize)
            {
                // The cursor is the Id of the last client collected so far.
                Client[] deviceClientsBatch = await GetNetworkClientsPerPageAsync(networkId, timAgoInSeconds, result.Last().Id, defaultPageSize, recentDeviceConnection);
                numberOfItemsReturned = deviceClientsBatch.Length;
                result.AddRange(deviceClientsBatch);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Gets next batch of clients for specific network.
        /// </summary>
        /// <param name="networkId">The network ID.</param>
        /// <param name="timeAgo">The lookback period in seconds.</param>
        /// <param name="startingAfterClient">Fetch records after this value.</param>
        /// <param name="itemsPerPage">The number of items to retrieve per page.</param>
        /// <param name="recentDeviceConnection">The wireless or wired device type</param>
        /// <returns>Returns array of <see cref="Client"/>s.</returns>
        public Task<Client[]> GetNetworkClientsPerPageAsync(string networkId, long timeAgo, string startingAfterClient = "0000000", int itemsPerPage = 1000, DeviceConnection recentDeviceConnection = DeviceConnection.Wireless)
        {
            // The query always carries timespan, startingAfter and perPage; the connection filter
            // is appended below.
            var url = $"networks/{networkId}/clients?timespan={timeAgo}&startingAfter={startingAfterClient}&perPage={itemsPerPage}";
            switch (recentDeviceConnection)
            {
                case DeviceConnection.Wireless:
                    return communication.RequestAsync<Client[]>(url + "&recentDeviceConnections[]=Wireless");
                case DeviceConnection.Wired:
                    return communication.RequestAsync<Client[]>(url + "&recentDeviceConnections[]=Wired");
                case DeviceConnection.All:
                    // Both values are sent as repeated recentDeviceConnections[] parameters to
                    // request wired and wireless clients together.
                    return communication.RequestAsync<Client[]>(url + "&recentDeviceConnections[]=Wireless&recentDeviceConnections[]=Wired");
                // Any other enum value falls back to the wireless filter, so the request always
                // includes exactly one kind of connection filter.
                default:
                    return communication.RequestAsync<Client[]>(url + "&recentDeviceConnections[]=Wireless");
            }
        }

        /// <summary>
        /// Gets cdp lldp connection details for specific device.
        /// </summary>
        /// <param name="deviceSerialNo">The device serial number.</param>
        /// <returns>Returns a <see cref="MerakiL2Connection"/>.</returns>
        public Task<MerakiL2Connection> GetLldpCdpAsync(string deviceSerialNo)
        {
            return communication.RequestAsync<MerakiL2Connection>($"devices/{deviceSerialNo}/lldpCdp");
        }

        /// <summary>
        /// Get performance score for specified device.
        /// </summary>
        /// <param name="deviceSerialNo">The device serial number.</param>
        /// <returns>Returns a <see cref="PerformanceScore"/>.</returns>
        public Task<PerformanceScore> GetDevicePerformanceScore(string deviceSerialNo)
        {
            return communication.RequestAsync<PerformanceScore>($"devices/{deviceSerialNo}/appliance/performance");
        }

        /// <summary>
        /// Get warm spare settings for specified device.
        /// </summary>
        /// <param name="deviceSerialNo">The device serial number.</param>
        /// <returns>Returns a <see cref="WarmSpare"/>.</returns>
        public Task<WarmSpare> GetDeviceSwitchWarmSpare(string deviceSerialNo)
        {
            return communication.RequestAsync<WarmSpare>($"devices/{deviceSerialNo}/switch/warmSpare");
        }

        /// <summary>
        /// List all appliances in organization statuses and details of the Uplink.
        /// </summary>
        /// <param name="organizationId">The organization ID.</param>
        /// <param name="startingAfterDevice">Fetch records after this value.</param>
        /// <param name="itemsPerPage">The number of items to retrieve per page.</param>
        /// <returns>Returns array of <see cref="ApplianceUplinks"/>.</returns>
        public Task<ApplianceUplinks[]> GetOrganizationApplianceUplinkStatusesPerPageAsync(string organizationId, string startingAfterDevice = "0000-0000-0000", int itemsPerPage = 1000)
        {
            return communication.RequestAsync<ApplianceUplinks[]>($"organizations/{organizationId}/appliance/uplink/statuses?startingAfter={startingAfterDevice}&perPage={itemsPerPage}");
        }

        /// <summary>
        /// List all appliances in organization statuses and details of the Uplink.
        /// </summary>
        /// <param name="organizationId">The organization ID.</param>
        /// <returns>Returns array of <see cref="ApplianceUplinks"/>.</returns>
        public Task<ApplianceUplinks[]> GetOrganizationApplianceUplinkStatusesAsync(string organizationId)
        {
            return LoadAllDataAsync(organizationId, GetOrganizationApplianceUplinkStatusesPerPageAsync);
        }

        /// <summary>
        /// Gets VPN statuses for specific organization.
        /// </summary>
        /// <param name="organizationId">The organization identifier.</param>
        /// <returns>Returns a <see cref="VpnStatus"/>.</returns>
        public Task<VpnStatus[]> GetOrganizationApplianceVpnStatusesAsync(string organizationId)
        {
            return communication.RequestAsync<VpnStatus[]>($"organizations/{organizationId}/appliance/vpn/statuses");
        }

        /// <summary>
        /// List the port configurations for a single appliance.
        /// </summary>
        /// <param name="networkId">The network identifier.</param>
        /// <returns>Returns an array of <see cref="AppliancePort"/>.</returns>
        public Task<AppliancePort[]> GetNetworkAppliancePortsAsync(string networkId)
        {
            return communication.RequestAsync<AppliancePort[]>($"networks/{networkId}/appliance/ports");
        }

        /// <summary>
        /// Return the warm spare configuration for an MX network.
        /// </summary>
        /// <param name="networkId">The network identifier.</param>
        /// <returns>Returns a <see cref="WarmSpare"/>.</returns>
        public Task<WarmSpare> GetNetworkApplianceWarmSpare(string networkId)
        {
            return communication.RequestAsync<WarmSpare>($"networks/{networkId}/appliance/warmSpare");
        }

        /// <summary>
        /// Return the VLANs configured for an MX network.
        /// </summary>
        /// <param name="networkId">The network identifier.</param>
        /// <returns>Returns an array of <see cref="ApplianceVlan"/>.</returns>
        public Task<ApplianceVlan[]> GetNetworkApplianceVlansAsync(string networkId)
        {
            return communication.RequestAsync<ApplianceVlan[]>($"networks/{networkId}/appliance/vlans");
        }

        /// <summary>
        /// Return the SingleLan configuration for an MX network.
        /// </summary>
        /// <param name="networkId">The network identifier.</param>
        /// <returns>Returns a <see cref="ApplianceLan"/>.</returns>
        public Task<ApplianceLan> GetNetworkApplianceSingleLanAsync(string networkId)
        {
            return communication.RequestAsync<ApplianceLan>($"networks/{networkId}/appliance/singleLan");
        }

        /// <summary>
        /// Returns the enabled status of VLANs for the network
        /// </summary>
        /// <param name="networkId">The network identifier.</param>
        /// <returns>Returns a <see cref="ApplianceVlansSettings"/>.</returns>
        public Task<ApplianceVlansSettings> GetNetworkApplianceVlansSettingsAsync(string networkId)
        {
            return communication.RequestAsync<ApplianceVlansSettings>($"networks/{networkId}/appliance/vlans/settings");
        }

        /// <summary>
        /// Load all available data
        /// </summary>
        /// <typeparam name="TResult">Type that inherits <see cref="DeviceBase"/>.</typeparam>
        /// <param name="organizationId">The organization identifier.</param>
        /// <param name="apiCall">The API call.</param>
        /// <returns>Returns array of given type TResult.</returns>
        private async Task<TResult[]> LoadAllDataAsync<TResult>(string organizationId, Func<string, string, int, Task<TResult[]>> apiCall) where TResult : DeviceBase
        {
            // The first page always starts from the fixed initial cursor value and uses the
            // clamped default page size.
            var result = (await apiCall(organizationId, "0000-0000-0000", defaultPageSize)).ToList();
            int numberOfItemsReturned = result.Count;
            // The stopping rule is the same as in GetNetworkClientsAsync: only a page exactly as
            // long as defaultPageSize triggers another request.
            while (numberOfItemsReturned == defaultPageSize)
            {
                // The cursor is the Serial of the last item so far. The DeviceBase constraint is
                // what makes Serial available for every result type.
                TResult[] batch = await apiCall(organizationId, result.Last().Serial, defaultPageSize);
                numberOfItemsReturned = batch.Length;
                result.AddRange(batch);
            }

            return result.ToArray();
        }

        private Task<DeviceStatus[]> GetDeviceStatusesByBatchesAsync(string organizationId, string[] productTypes, string startingAfterDevice, int itemsPerPage)
        {
            var uriWithParams = $"organizations/{organizationId}/devices/statuses?startingAfter={startingAfterDevice}&perPage={itemsPerPage}";
            // The public methods sort only caller-supplied types. Types taken from settings are
            // appended in their configured order.
            var productTypesToRetrieve = productTypes ?? settings.DefaultSupportedDeviceTypes; // either selected productypes or product types from settings
            // Each type becomes its own repeated parameter, so appliance and switch produce
            // "&productTypes[]=appliance&productTypes[]=switch". An empty array adds no product
            // type filter.
            foreach (var productType in productTypesToRetrieve)
            {
                uriWithParams += $"&productTypes[]={productType}";
            }
            return communication.RequestAsync<DeviceStatus[]>(uriWithParams);
        }
    }
}
