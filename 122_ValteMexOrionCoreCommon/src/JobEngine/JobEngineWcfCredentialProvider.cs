/*
 * Supplies the user name and password for JobEngine WCF calls by reading one entry from a shared
 * credential store and keeping it for later reads. Construction does not touch the store. The
 * first read of UserName or Password runs the lookup, which throws InvalidOperationException if
 * the entry is absent or cannot be decrypted.
 */
using System;
using System.Linq;
using System.Threading;

using ValteMex.Logging;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Core.SharedCredentials.Credentials;

namespace ValteMex.Orion.Core.Common.JobEngine
{
    public class JobEngineWcfCredentialProvider : IJobEngineWcfCredentialProvider
    {
        private static readonly Log Log = new Log();
        private readonly ISharedCredentialManager _sharedCredentialManager;
        private readonly Lazy<UsernamePasswordCredential> _credential;

        public JobEngineWcfCredentialProvider()
            :this(new CredentialManager())
        {
        }

        public JobEngineWcfCredentialProvider(ISharedCredentialManager sharedCredentialManager)
        {
            _sharedCredentialManager = sharedCredentialManager ?? throw new ArgumentNullException(nameof(sharedCredentialManager));
            // PublicationOnly lets concurrent first readers each run LoadCredential, and only one
            // result is kept. In this mode a thrown exception is not cached, so a later read
            // retries the lookup after the store entry is repaired.
            _credential = new Lazy<UsernamePasswordCredential>(LoadCredential, LazyThreadSafetyMode.PublicationOnly);
        }

        public string UserName { get { return _credential.Value.Username; } }
        public string Password { get { return _credential.Value.Password; } }

        private UsernamePasswordCredential LoadCredential()
        {
            // If several entries match the owner and name pair, only the first is used. An empty
            // result gives null and takes the missing-credential branch below.
            UsernamePasswordCredential credential = _sharedCredentialManager.GetCredentials<UsernamePasswordCredential>(JobEngineCredentialConstants.CredentialOwner, JobEngineCredentialConstants.CredentialName).FirstOrDefault();
            if (credential == null)
            {
                string error = FormatErrorMessage("Missing JobEngine credential in Credential store");
                Log.ErrorFormat(error);
                throw new InvalidOperationException(error);
            }

            if (credential.IsBroken)
            {
                string error = FormatErrorMessage("JobEngine credential in Credential store is broken and cannot be decrypted");
                Log.ErrorFormat(error);
                throw new InvalidOperationException(error);
            }
            return credential;
        }

        private string FormatErrorMessage(string error)
        {
            // Appends the owner and name being looked up, both "JobEngine", plus a hint for the
            // operator, so the logged text and the exception text are identical.
            return $"{error} (CredentialOwner: {JobEngineCredentialConstants.CredentialOwner}, Name: {JobEngineCredentialConstants.CredentialName}). " +
                   $"Re-run Configuration wizard on main poller";
        }
    }

    public static class JobEngineCredentialConstants
    {
        public static readonly string CredentialOwner = "JobEngine";
        public static readonly string CredentialName = "JobEngine";
    }
}
