/*
 * Data-access contract for UsernameCredentials, used by UsernamePasswordCredentialsHandler. A
 * lookup by name needs the VIM flag. Listing can include or leave out VIM credentials, and a
 * separate call returns only the VIM ones.
 */
using System.Collections.Generic;
using ValteMex.NTM.Data.Credentials;

namespace ValteMex.NTM.Data.DAL.Credentials.Contracts
{
    public interface IUsernamePasswordDataAccessor
    {
        UsernameCredentials GetCredentialsById(int credentialID);

        UsernameCredentials GetCredentialByName(string credentialName, bool isVim);

        int StoreUsernameCredentials(List<UsernameCredentials> credentials);

        void UpdateById(UsernameCredentials credential);

        IEnumerable<UsernameCredentials> GetAllStoredCredentials(bool includeVim);

        IEnumerable<UsernameCredentials> GetAllStoredVimCredentials();

        void DeleteCredential(int id);

        void ClearCredentials();
    }
}
