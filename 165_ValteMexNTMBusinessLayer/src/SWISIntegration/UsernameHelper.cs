/*
 * Parses a login string into a CredentialsBag and turns it into service credentials. A login that
 * carries a domain becomes a Windows credential with the domain normalized; a bare user name
 * becomes user-name credentials.
 */
using System;
using System.Text.RegularExpressions;

using ValteMex.InformationService.Contract2;

namespace ValteMex.NTM.BusinessLayer.SWISIntegration
{
    public static class UsernameHelper
    {
        public static CredentialsBag ParseLogin(string login)
        {
            // An empty or null login reaches the CredentialsBag constructor with an empty user
            // name, which throws ArgumentNullException.
            if (string.IsNullOrEmpty(login))
            {
                return new CredentialsBag(string.Empty);
            }

            var regex = new Regex(@"(^(?<domain>[^\\@]+)\\{1}(?<user>[^\\@]+)$)|(^(?<user>[^\\@]+)@{1}(?<domain>[^\\@]+)$)|(^(?<username>[^\\@]+)$)", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

            var match = regex.Match(login);
            if (match.Success)
            {
                var groups = match.Groups;

                return groups["username"].Success ? new CredentialsBag(groups["username"].Value) : new CredentialsBag(groups["domain"].Value, groups["user"].Value);
            }

            // Null signals a login in none of the three forms.
            return null;
        }

        public static ServiceCredentials GetCredentials(string login, string password)
        {
            var credentialBak = ParseLogin(login);
            if (credentialBak == null)
            {
                throw new InvalidOperationException("Unable to parse login. Check the login format.");
            }

            // Any domain, including one from the "user@domain" form, gives a WindowsCredential;
            // "." becomes the machine name first.
            return credentialBak.Domain != null
                       ? new WindowsCredential(credentialBak.GetNormalizedDomain(), credentialBak.UserName, password)
                       : new UsernameCredentials(credentialBak.UserName, password);
        }

        /// <summary>
        /// Example: "ann@corp" becomes "corp\ann", and ".\ann" becomes "&lt;machine&gt;\ann".
        /// </summary>
        public static string NormalizeLogin(string login)
        {
            var credentialBag = ParseLogin(login);
            return credentialBag.GetNormalizedLogin();
        }
    }

}
