/*
 * Data-access contract for SnmpCredentialsV3, used by SnmpV3CredentialsHandler, which looks rows
 * up by id or by name. Store, delete and clear each return an int, which that handler discards.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Models.Credentials;

namespace ValteMex.NTM.Data.DAL.Credentials.Contracts
{
    public interface ISnmpV3DataAccessor
    {
        IEnumerable<SnmpCredentialsV3> GetAllStoredCredentials();

        SnmpCredentialsV3 GetCredentialById(int credentialId);

        void UpdateById(SnmpCredentialsV3 credentials);

        SnmpCredentialsV3 GetCredentialByName(string credentialName);

        int StoreSnmpV3Credentials(List<SnmpCredentialsV3> credentials);

        int DeleteCredentialById(int credentialId);

        int ClearCredentials();
    }
}
