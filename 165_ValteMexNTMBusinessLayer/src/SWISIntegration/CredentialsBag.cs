using System;
using System.Globalization;

namespace ValteMex.NTM.BusinessLayer.SWISIntegration
{
    public class CredentialsBag
    {
        public string Domain { get; set; }
        public string UserName { get; set; }

        public CredentialsBag(string username)
            : this(null, username)
        {
        }

        public CredentialsBag(string domain, string username)
        {
            // An empty string is rejected as well as null, with the same exception type.
            if (string.IsNullOrEmpty(username))
            {
                throw new ArgumentNullException("username");
            }

            Domain = domain;
            UserName = username;
        }

        public string GetNormalizedDomain()
        {
            // The single dot that stands for the local machine is swapped for this computer's
            // name; for example, domain "." with user "ann" normalizes to "<machine>\ann".
            if (string.Compare(".", Domain, CultureInfo.InvariantCulture, CompareOptions.None) == 0)
            {
                return Environment.MachineName;
            }

            return Domain;
        }

        public string GetNormalizedLogin()
        {
            // With a null Domain the login is just the user name. An empty Domain is not null, so
            // it gives a leading backslash, as in "\ann".
            return string.Format("{0}{1}", Domain != null ? string.Format("{0}\\", GetNormalizedDomain()) : string.Empty, UserName);
        }

        public override string ToString()
        {
            return string.Format("domain:{0},user:{1}.", Domain, UserName);
        }
    }
}
