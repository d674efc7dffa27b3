using ValteMex.Orion.Core.SharedCredentials.Credentials;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api.Models
{
    /// <summary>
    /// Either credential may be absent; each is created only when its input is non-empty.
    /// </summary>
    public class ApiUser
    {
        public UserType UserType { get; }
        public UsernamePasswordCredential Credential { get; }
        public ApiKeyCredential ApiKey { get; }

        /// <summary>
        /// Constructs user for authentication with VeloCloud Orchestrator
        /// </summary>
        /// <param name="username">Username</param>
        /// <param name="password">Password</param>
        /// <param name="token">Token</param>
        /// <param name="userType">User type, defaults to <see cref="UserType.Enterprise"/></param>
        public ApiUser(string username, string password, string token, UserType userType = UserType.Enterprise)
        {
            UserType = userType;

            if (!string.IsNullOrEmpty(username))
            {
                Credential = new UsernamePasswordCredential(username, password);
            }

            if (!string.IsNullOrEmpty(token))
            {
                ApiKey = new ApiKeyCredential(token);
            }
        }
    }
}
