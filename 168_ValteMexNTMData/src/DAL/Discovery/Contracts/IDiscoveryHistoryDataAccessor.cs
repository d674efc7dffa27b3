using System;
using System.Collections.Generic;
using ValteMex.NTM.Data.Models.Discovery;

namespace ValteMex.NTM.Data.DAL.Discovery.Contracts
{
    /// <summary>
    /// History entries can be marked deleted or removed permanently.
    /// </summary>
    public interface IDiscoveryHistoryDataAccessor
    {
        List<DiscoveryHistory> GetAllDiscoveryHistory();

        /// <summary>
        /// With withDeleted true, entries marked deleted are included too.
        /// </summary>
        List<DiscoveryHistory> GetAllDiscoveryHistory(bool withDeleted);

        /// <summary>
        /// Finds an entry by its creation date.
        /// </summary>
        DiscoveryHistory GetDiscoveryHistoryByCreationDate(DateTime date);

        DiscoveryHistory GetDiscoveryHistoryById(int id);

        /// <summary>
        ///     Stores the given <paramref name="discoveryHistory" />.
        /// </summary>
        void Insert(DiscoveryHistory discoveryHistory);

        /// <summary>
        /// Adds given list of <paramref name="discoveryHistory"/> to the database.
        /// </summary>
        void InsertMany(List<DiscoveryHistory> discoveryHistory);

        void DeleteDiscoveryHistoryById(int id);

        /// <summary>
        ///     Marks the <see cref="DiscoveryHistory" /> deleted or deletes it permanently.
        /// </summary>
        void DeleteDiscoveryHistoryById(int id, bool permanently);

        void DeleteDiscoveryHistory();
    }
}
