/*
 * Data-access contract for COREConnectionDetails records: read all, store one, remove one by
 * integer connection id, or clear them all.
 */
using System.Collections.Generic;
using ValteMex.NTM.Data.Models;

namespace ValteMex.NTM.Data.DAL.Contracts
{
    public interface ICOREConnectionDetailsDataAccessor
    {
        List<COREConnectionDetails> GetConnectionDetails();

        void StoreConnectionDetails(COREConnectionDetails connectionDetails);

        void RemoveConnectionDetails(int connectionId);

        void Clear();
    }
}
