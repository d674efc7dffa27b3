/*
 * Builds a map from fixed password key names to the password values held in the injected options.
 * Each option adds an entry only when it is not null, and the constructor rejects null options.
 */
using System.Collections.Generic;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Utils
{
    public class CredentialCommandsProvider : ICredentialCommandsProvider
    {
        private readonly IOptions options;

        public CredentialCommandsProvider(IOptions options)
        {
            Require.NotNull(options, nameof(options));

            this.options = options;
        }

        /// <summary>
        /// Returns a new dictionary on every call, which is empty when all six options are null.
        /// The keys are six distinct literals, so each appears at most once and Add never sees a
        /// duplicate key.
        /// </summary>
        public Dictionary<string, string> GetFromOptions()
        {
            var passwords = new Dictionary<string, string>();

            if (options.NetFlowUserPass != null)
            {
                passwords.Add("NetFlowUserPassword", options.NetFlowUserPass);
            }

            if (options.NetFlowAccountPass != null)
            {
                passwords.Add("NetFlowAccountPassword", options.NetFlowAccountPass);
            }

            if (options.OrionLogUserPass != null)
            {
                passwords.Add("OrionLogUserPassword", options.OrionLogUserPass);
            }

            if (options.OrionLogAccountPass != null)
            {
                passwords.Add("OrionLogAccountPassword", options.OrionLogAccountPass);
            }

            if (options.DatabaseUserPass != null)
            {
                passwords.Add("DatabaseUserPassword", options.DatabaseUserPass);
            }

            if (options.DatabaseAccountPass != null)
            {
                passwords.Add("DatabaseAccountPassword", options.DatabaseAccountPass);
            }

            return passwords;
        }
    }
}
