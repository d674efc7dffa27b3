/*
 * Declares the operations a VeloCloud API client offers: token checks and login, lookups of edge
 * details, configuration, networks, interfaces and SD-WAN peers, enterprise events and details,
 * and system version info. All of them are asynchronous except the login-state check.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValteMex.Orion.Orchestrators.VeloCloud.Api.Models;
using ValteMex.Orion.Orchestrators.VeloCloud.Api.Models.ResultModels;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api
{
	public interface IClientApi
	{
		ApiContext ApiContext { get; }
		Task<bool> IsTokenValid(string apiToken);
		Task<LoginResultModel> LoginAsync();
		Task<bool> TryAuthenticate();
		bool IsLoggedIn();
		/// <summary>
		/// The optional arguments default to null, so callers may leave them out.
		/// </summary>
		Task<IEnumerable<EdgeDetailsModel>> GetAllEdgeDetailsAsync(object parameters = null);
		Task<EdgeDetailsModel> GetEdgeDetailsAsync(string deviceId, string[] with = null);
		/// <summary>
		/// Edges are picked by an integer id here and for peer lookups, but by a string device id
		/// in the other edge calls.
		/// </summary>
		Task<EnterpriseEventResult> GetEnterpriseEventsAsync(int edgeId, DateTime intervalStart, string[] eventTypes);
		Task<EdgeConfigurationModules> GetEdgeConfigurationModulesAsync(string deviceId, string[] with = null);
		Task<EdgeNetwork[]> GetEdgeNetworksAsync(string deviceId);
		Task<EdgeInterface[]> GetEdgeInterfacesAsync(string deviceId);
		Task<EnterpriseDetailsModel> GetEnterpriseDetailsAsync();
		Task<VersionInfoModel> GetSystemVersionInfo();
		Task<SdWanPeerModel[]> GetEdgeSdWanPeers(int edgeId);
		Task<PeerPathDetails[]> GetPeerPaths(int edgeId, string peerLogicalId);
	}
}
