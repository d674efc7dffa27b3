/*
 * Data-access contract for SnmpCredentialsV2: bulk store returning an int, lookup by id, update,
 * listing all or filtered by a list of communities, delete by id, and clear.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Models.Credentials;

namespace ValteMex.NTM.Data.DAL.Credentials.Contracts
{
    public interface ISnmpV2DataAccessor
    {
        int StoreSnmpV2Credentials(List<SnmpCredentialsV2> snmpV2);

        SnmpCredentialsV2 GetCredentialsById(int id);

        void UpdateById(SnmpCredentialsV2 credentials);

        List<SnmpCredentialsV2> GetAllStoredCredentials();

        List<SnmpCredentialsV2> GetAllStoredCredentialsByCommunity(List<string> communities);

        void ClearCredentials();

        void DeleteCredential(int id);
    }
}
