/*
 * Wraps another IClientApi so that every data query first awaits the login handler's
 * EnsureLoggedIn, and only then forwards the call with its arguments unchanged. LoginAsync,
 * IsTokenValid and TryAuthenticate are forwarded without that step. ApiContext and User are read
 * through the wrapped client, so both objects work on the same context and session cookie.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValteMex.Orion.Orchestrators.VeloCloud.Api.Models;
using ValteMex.Orion.Orchestrators.VeloCloud.Api.Models.ResultModels;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api
{
    public class PersistentLoginClientApi : IClientApi
    {
        private readonly IClientApi clientApi;
        private readonly IClientApiLoginHandler clientApiLoginHandler;

        /// <summary>
        /// Read through the wrapped client's context on every access, so it follows whatever
        /// context that client holds.
        /// </summary>
        private ApiUser User { get => ApiContext.User; }

        public ApiContext ApiContext => clientApi.ApiContext;

        public PersistentLoginClientApi(IClientApi clientApi, IClientApiLoginHandler clientApiLoginHandler)
        {
            this.clientApi = clientApi ?? throw new ArgumentNullException(nameof(clientApi));
            this.clientApiLoginHandler = clientApiLoginHandler ?? throw new ArgumentNullException(nameof(clientApiLoginHandler));
        }

        /// <summary>
        /// No guard here: this forwards straight to the wrapped client's login without consulting
        /// the handler.
        /// </summary>
        public async Task<LoginResultModel> LoginAsync()
        {
            return await clientApi.LoginAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// A present API key not flagged as broken counts as logged in without asking the wrapped
        /// client. For example, a user built with a token reports true until that key is marked
        /// broken, while a username-only user defers to the wrapped client.
        /// </summary>
        public bool IsLoggedIn()
        {
            if (User.ApiKey != null && !User.ApiKey.IsBroken)
            {
                return true;
            }

            return clientApi.IsLoggedIn();
        }

        public async Task<bool> IsTokenValid(string apiToken)
        {
            return await clientApi.IsTokenValid(apiToken).ConfigureAwait(false);
        }

        public async Task<bool> TryAuthenticate()
        {
            return await clientApi.TryAuthenticate();
        }

        /// <summary>
        /// Guard then forward: if EnsureLoggedIn throws, the wrapped call is never made and that
        /// exception reaches the caller.
        /// </summary>
        public async Task<IEnumerable<EdgeDetailsModel>> GetAllEdgeDetailsAsync(object requestParameters = null)
        {
            await clientApiLoginHandler.EnsureLoggedIn().ConfigureAwait(false);
            return await clientApi.GetAllEdgeDetailsAsync(requestParameters).ConfigureAwait(false);
        }

        /// <summary>
        /// deviceId and the optional with list pass through untouched; a null with is forwarded as
        /// null.
        /// </summary>
        public async Task<EdgeDetailsModel> GetEdgeDetailsAsync(string deviceId, string[] with = null)
        {
            await clientApiLoginHandler.EnsureLoggedIn().ConfigureAwait(false);
            return await clientApi.GetEdgeDetailsAsync(deviceId, with).ConfigureAwait(false);
        }

        public async Task<EdgeConfigurationModules> GetEdgeConfigurationModulesAsync(string deviceId, string[] with = null)
        {
            await clientApiLoginHandler.EnsureLoggedIn().ConfigureAwait(false);
            return await clientApi.GetEdgeConfigurationModulesAsync(deviceId, with).ConfigureAwait(false);
        }

        public async Task<EdgeNetwork[]> GetEdgeNetworksAsync(string deviceId)
        {
            await clientApiLoginHandler.EnsureLoggedIn().ConfigureAwait(false);
            return await clientApi.GetEdgeNetworksAsync(deviceId).ConfigureAwait(false);
        }

        public async Task<EdgeInterface[]> GetEdgeInterfacesAsync(string deviceId)
        {
            await clientApiLoginHandler.EnsureLoggedIn().ConfigureAwait(false);
            return await clientApi.GetEdgeInterfacesAsync(deviceId).ConfigureAwait(false);
        }

        public async Task<EnterpriseDetailsModel> GetEnterpriseDetailsAsync()
        {
            await clientApiLoginHandler.EnsureLoggedIn().ConfigureAwait(false);
            return await clientApi.GetEnterpriseDetailsAsync().ConfigureAwait(false);
        }

        public async Task<VersionInfoModel> GetSystemVersionInfo()
        {
            await clientApiLoginHandler.EnsureLoggedIn().ConfigureAwait(false);
            return await clientApi.GetSystemVersionInfo().ConfigureAwait(false);
        }

        /// <summary>
        /// edgeId is forwarded as given; this wrapper adds no validation of its own.
        /// </summary>
        public async Task<SdWanPeerModel[]> GetEdgeSdWanPeers(int edgeId)
        {
            await clientApiLoginHandler.EnsureLoggedIn().ConfigureAwait(false);
            return await clientApi.GetEdgeSdWanPeers(edgeId).ConfigureAwait(false);
        }

        public async Task<PeerPathDetails[]> GetPeerPaths(int edgeId, string peerLogicalId)
        {
            await clientApiLoginHandler.EnsureLoggedIn().ConfigureAwait(false);
            return await clientApi.GetPeerPaths(edgeId, peerLogicalId).ConfigureAwait(false);
        }

        /// <summary>
        /// Same guard as the other queries; intervalStart and eventTypes go to the wrapped client
        /// unchanged.
        /// </summary>
        public async Task<EnterpriseEventResult> GetEnterpriseEventsAsync(int edgeId, DateTime intervalStart, string[] eventTypes)
        {
            await clientApiLoginHandler.EnsureLoggedIn().ConfigureAwait(false);
            return await clientApi.GetEnterpriseEventsAsync(edgeId, intervalStart, eventTypes);
        }
    }
}
