/*
 * Implements the VeloCloud client calls by turning each operation into a Request that holds a
 * query path and an anonymous parameter object. It hands that Request to the injected
 * ICommunication and returns the deserialized ResultContent. The shared ApiContext carries the
 * endpoint, the user and the session cookie: LoginAsync writes the cookie into it, and IsLoggedIn
 * reads either that cookie or the user's API key. Every data query first calls VerifyIsLoggedIn,
 * so a successful LoginAsync or a usable API key must come first. Otherwise those queries throw
 * InvalidOperationException before any request is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValteMex.Logging;
using ValteMex.Orion.Orchestrators.VeloCloud.Api.Models;
using ValteMex.Orion.Orchestrators.VeloCloud.Api.Models.ResultModels;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api
{
    /// <inheritdoc />
    public class ClientApi : IClientApi
    {
        /// <summary>
        /// A single logger shared by all instances; the login path writes its debug and warning
        /// messages here.
        /// </summary>
        private static readonly Log Log = new Log();
        /// <summary>
        /// The same context object goes into every Request built here. LoginAsync replaces its
        /// SessionCookie, so all later requests from this instance see the new session.
        /// </summary>
        private readonly ApiContext context;
        /// <summary>
        /// Performs the actual calls. Query methods await RequestAsync and read ResultContent,
        /// while LoginAsync reads ExtraData instead.
        /// </summary>
        private readonly ICommunication communication;

        /// <summary>
        /// Represents a nested class that stores constant values for various query types used in the ClientApi.
        /// </summary>
        /// <remarks>
        /// This class is intended to provide a centralized location for commonly used query types,
        /// making it easier to maintain and update the codebase.
        /// </remarks>
        public static class Queries
        {
            /// <summary>
            /// Get Enterprise Login
            /// </summary>
            public const string LoginEnterprise = "login/enterpriseLogin";

            /// <summary>
            /// Get Operator Login
            /// </summary>
            public const string LoginOperator = "login/operatorLogin";

            /// <summary>
            /// Get Enterprise All Edge Details query
            /// </summary>
            public const string AllEdgeDetails = "enterprise/getEnterpriseEdges";

            /// <summary>
            /// GetEdgeDetails query
            /// </summary>
            public const string EdgeDetails = "edge/getEdge";

            /// <summary>
            /// GetEnterpriseDetails query
            /// </summary>
            public const string EnterpriseDetails = "enterprise/getEnterprise";

            /// <summary>
            /// GetVersionInfo query
            /// </summary>
            public const string VersionInfo = "system/getVersionInfo";

            /// <summary>
            /// GetEdgeSDWANPeers query
            /// </summary>
            public const string EdgeSdWanPeers = "edge/getEdgeSDWANPeers";

            /// <summary>
            /// GetPeerPaths query (also known as: getEdgeSDWANPeerPathMetrics)
            /// </summary>
            public const string PeerPathMetrics = "metrics/getEdgeSDWANPeerPathMetrics";

            /// <summary>
            /// Edge configuration modules query
            /// </summary>
            public const string EdgeConfigurationModules = "edge/getEdgeConfigurationModules";

            /// <summary>
            /// Get Events query (also known as: getEnterpriseEvents)
            /// </summary>
            public const string EnterpriseEvents = "event/getEnterpriseEvents";
        }

        /// <inheritdoc />
        public ApiContext ApiContext => context;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientApi" /> class.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="communication">The communication.</param>
        public ClientApi(ApiContext context, ICommunication communication)
        {
            // Both dependencies are required, and a null throws at construction, so no instance
            // exists without a context or a transport.
            this.context = context ?? throw new ArgumentNullException(nameof(context));
            this.communication = communication ?? throw new ArgumentNullException(nameof(communication));
        }

        /// <inheritdoc />
        public async Task<LoginResultModel> LoginAsync()
        {
            ApiUser user = context.User;
            Log.Debug("Logging user " + user.Credential.Username + " into VeloCloud endpoint " + context.ApiEndpoint);
            // The user's type picks the login path: Enterprise uses the enterprise login query,
            // and any other value uses the operator one.
            var query = user.UserType == UserType.Enterprise ? Queries.LoginEnterprise : Queries.LoginOperator;

            // Login does not call VerifyIsLoggedIn because it is the step that establishes the
            // session. The credentials travel as the username and password parameters.
            Request request = new Request
            {
                Context = context,
                Query = query,
                Parameters = new
                {
                    username = user.Credential.Username,
                    password = user.Credential.Password
                }
            };

            // No result body is expected; the session information comes back through ExtraData,
            // which must be a SessionContent.
            var result = await communication.RequestAsync<EmptyResultModel>(request).ConfigureAwait(false);
            var extraData = result.ExtraData as SessionContent;

            if (extraData != null)
            {
                // A null cookie means the endpoint answered but refused the login. A warning is
                // logged and the context keeps its previous cookie instead of throwing.
                if (extraData.SessionCookie != null)
                {
                    Log.Debug("Login of user " + user.Credential.Username + " succeeded");
                    context.SessionCookie = extraData.SessionCookie;
                }
                else
                {
                    Log.Warn("Login of user " + user.Credential.Username + " failed with: " + extraData.ErrorMessage);
                }
            }
            else
            {
                // Any other ExtraData type, or null, fails with an exception rather than being
                // reported as a refused login.
                throw new InvalidOperationException("Result ExtraData not valid, expected instance of SessionContent");
            }

            // The model wraps whatever cookie the context holds now. After a refused login, that
            // is the cookie from before this call, which may be null.
            return new LoginResultModel(context.SessionCookie);
        }

        /// <inheritdoc />
        public bool IsLoggedIn()
        {
            // && binds tighter than ||, so this reads as (API key non-empty and not broken) or
            // (cookie present and not expired). Example: a broken key with a valid unexpired
            // cookie still counts as logged in, but an empty key with no cookie does not.
            return (!string.IsNullOrEmpty(context.User.ApiKey?.ApiKey) && !context.User.ApiKey.IsBroken) ||
                   context.SessionCookie != null && !context.SessionCookie.Expired;
        }

        /// <inheritdoc />
        public async Task<bool> IsTokenValid(string apiToken)
        {
            try
            {
                // Validity is probed with a version-info request on the current context, and the
                // returned data is discarded. That call runs VerifyIsLoggedIn first, so an
                // unusable session throws InvalidOperationException instead of returning false.
                // Only InvalidTokenException maps to false; other exceptions propagate.
                await GetSystemVersionInfo().ConfigureAwait(false);

                return true;
            }
            catch (ValteMex.Orion.Orchestrators.Common.API.Exceptions.InvalidTokenException)
            {
                return false;
            }
        }

        /// <inheritdoc />
        public async Task<bool> TryAuthenticate()
        {
            // A non-empty API key takes precedence, so the token is probed and no credential login
            // is attempted.
            if (!string.IsNullOrEmpty(context.User.ApiKey?.ApiKey))
            {
                return await IsTokenValid(context.User.ApiKey.ApiKey);
            }
            else
            {
                // The credential path waits on LoginAsync synchronously through Result, so a login
                // exception arrives wrapped in an AggregateException.
                var loginResult = LoginAsync().Result;

                return loginResult.Success;
            }
        }

        /// <inheritdoc />
        public async Task<IEnumerable<EdgeDetailsModel>> GetAllEdgeDetailsAsync(object parameters = null)
        {
            // The caller's parameters object is forwarded unchanged, including null.
            VerifyIsLoggedIn();
            Request request = new Request
            {
                Context = context,
                Query = Queries.AllEdgeDetails,
                Parameters = parameters
            };
            var result = await communication.RequestAsync<IEnumerable<EdgeDetailsModel>>(request).ConfigureAwait(false);
            return result.ResultContent;
        }

        /// <inheritdoc />
        public async Task<EdgeDetailsModel> GetEdgeDetailsAsync(string deviceId, string[] with = null)
        {
            VerifyIsLoggedIn();
            object parameters;
            // The with list is attached only when it has at least one entry; null or empty sends
            // just the id. The two branches build different anonymous types, which is why the
            // variable is typed as object.
            if (with != null && with.Any())
            {
                parameters = new { id = deviceId, with = with };
            }
            else
            {
                parameters = new { id = deviceId };
            }

            Request request = new Request
            {
                Context = context,
                Query = Queries.EdgeDetails,
                Parameters = parameters
            };

            var result = await communication.RequestAsync<EdgeDetailsModel>(request).ConfigureAwait(false);

            return result.ResultContent;
        }

        /// <inheritdoc />
        public async Task<EnterpriseEventResult> GetEnterpriseEventsAsync(int edgeId, DateTime intervalStart, string[] eventTypes)
        {
            VerifyIsLoggedIn();
            // Milliseconds since the Unix epoch. DateTime subtraction compares ticks and ignores
            // Kind, so intervalStart is taken as UTC, and the long cast drops any fractional
            // millisecond. Example: 1970-01-01 00:00:01.5 UTC gives 1500.0, which is sent as 1500.
            double timestamp = intervalStart.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
            var parameters = new
            {
                edgeId = edgeId,
                interval = new
                {
                    start = (long)timestamp
                },
                filter = new[]
                {
                    new
                    {
                        // A single filter on the event field, with the whole eventTypes array as
                        // its value. The @ prefix is needed because operator is a C# keyword; the
                        // property name itself is still operator.
                        field = "event",
                        @operator = "is",
                        value = eventTypes
                    }
                }
            };

            Request request = new Request
            {
                Context = context,
                Query = Queries.EnterpriseEvents,
                Parameters = parameters
            };

            var result = await communication.RequestAsync<EnterpriseEventResult>(request).ConfigureAwait(false);

            return result.ResultContent;
        }

        /// <inheritdoc />
        public async Task<EdgeConfigurationModules> GetEdgeConfigurationModulesAsync(string deviceId, string[] modules = null)
        {
            // Null or empty modules leaves the modules filter out of the request, through the
            // shared helper.
            var result = await GetEdgeConfigurationModulesInternalAsync(deviceId, modules).ConfigureAwait(false);
            return result.ResultContent;
        }

        /// <inheritdoc />
        public async Task<EdgeNetwork[]> GetEdgeNetworksAsync(string deviceId)
        {
            // Only the deviceSettings module is requested. A missing level anywhere in the chain
            // (content, settings, data, lan or networks) yields an empty array rather than null.
            var result = await GetEdgeConfigurationModulesInternalAsync(deviceId, new[] { "deviceSettings" }).ConfigureAwait(false);
            return result.ResultContent?.DeviceSettings?.Data?.Lan?.Networks ?? Array.Empty<EdgeNetwork>();
        }

        /// <inheritdoc />
        public async Task<EdgeInterface[]> GetEdgeInterfacesAsync(string deviceId)
        {
            // The request is the same as in GetEdgeNetworksAsync; only the final step differs,
            // reading interfaces, with the same empty-array fallback.
            var result = await GetEdgeConfigurationModulesInternalAsync(deviceId, new[] { "deviceSettings" }).ConfigureAwait(false);
            return result.ResultContent?.DeviceSettings?.Data?.Lan?.Interfaces ?? Array.Empty<EdgeInterface>();
        }

        /// <inheritdoc />
        public async Task<EnterpriseDetailsModel> GetEnterpriseDetailsAsync()
        {
            VerifyIsLoggedIn();
            var request = new Request
            {
                Context = context,
                Query = Queries.EnterpriseDetails
            };

            var result = await communication.RequestAsync<EnterpriseDetailsModel>(request).ConfigureAwait(false);
            return result.ResultContent;
        }

        /// <inheritdoc />
        public async Task<VersionInfoModel> GetSystemVersionInfo()
        {
            // IsTokenValid also uses this call as its authentication probe, so changing this
            // request changes token checks too.
            VerifyIsLoggedIn();
            var request = new Request
            {
                Context = context,
                Query = Queries.VersionInfo
            };

            var result = await communication.RequestAsync<VersionInfoModel>(request).ConfigureAwait(false);
            return result.ResultContent;
        }

        /// <inheritdoc />
        public async Task<SdWanPeerModel[]> GetEdgeSdWanPeers(int edgeId)
        {
            VerifyIsLoggedIn();
            // Here edgeId is numeric, unlike the string deviceId used by the edge and
            // configuration-module queries.
            object parameters = new { edgeId = edgeId };

            var request = new Request
            {
                Context = context,
                Query = Queries.EdgeSdWanPeers,
                Parameters = parameters
            };

            var result = await communication.RequestAsync<SdWanPeerModel[]>(request).ConfigureAwait(false);
            return result.ResultContent;
        }

        /// <inheritdoc />
        public async Task<PeerPathDetails[]> GetPeerPaths(int edgeId, string peerLogicalId)
        {
            VerifyIsLoggedIn();
            // The metric list is fixed to totalBytes; callers cannot request other metrics.
            object parameters = new { edgeId = edgeId, peerLogicalId = peerLogicalId, metrics = new[] { "totalBytes" } };

            var request = new Request
            {
                Context = context,
                Query = Queries.PeerPathMetrics,
                Parameters = parameters
            };

            var result = await communication.RequestAsync<PeerPathDetails[]>(request).ConfigureAwait(false);
            return result.ResultContent;
        }

        /// <summary>
        /// The helper is not async: it returns the communication task directly, so each public
        /// caller awaits it and picks its own part of ResultContent. Because those callers are
        /// async, an exception from VerifyIsLoggedIn here ends up in their returned task.
        /// </summary>
        private Task<Result<EdgeConfigurationModules>> GetEdgeConfigurationModulesInternalAsync(string deviceId, string[] modules)
        {
            VerifyIsLoggedIn();
            object parameters;
            // Follows the same rule as the with list in GetEdgeDetailsAsync: modules is sent only
            // when it is non-empty. The deviceId string is sent under the name edgeId.
            if (modules != null && modules.Any())
            {
                parameters = new { edgeId = deviceId, modules = modules };
            }
            else
            {
                parameters = new { edgeId = deviceId };
            }

            Request request = new Request
            {
                Context = context,
                Query = Queries.EdgeConfigurationModules,
                Parameters = parameters
            };

            var result = communication.RequestAsync<EdgeConfigurationModules>(request);

            return result;
        }

        /// <summary>
        /// This guard runs before each query builds its request, so unauthenticated calls never
        /// reach the transport. LoginAsync does not call it.
        /// </summary>
        private void VerifyIsLoggedIn()
        {
            if (IsLoggedIn())
            {
                return;
            }

            throw new InvalidOperationException("Must be logged in to execute API methods");
        }
    }
}
