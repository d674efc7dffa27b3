using System;
using System.Collections.Generic;
using ValteMex.NTM.Data.Models;

namespace ValteMex.NTM.Data.DAL.Contracts
{
    /// <summary>
    /// Profiles are keyed by Guid, not by a database integer ID.
    /// </summary>
    public interface IJobProfileDataAccessor
    {
        /// <summary>
        ///     Stores the given <paramref name="profiles" /> in the database.
        /// </summary>
        void StoreProfiles(IList<JobProfile> profiles);

        /// <summary>
        ///     Gets all <see cref="JobProfile" />s from the database.
        /// </summary>
        /// <returns>List of found <see cref="JobProfile" /></returns>
        IList<JobProfile> GetProfiles();

        /// <summary>
        ///     Removes <see cref="JobProfile" /> with given <paramref name="profileId" /> from the database.
        /// </summary>
        void RemoveProfile(Guid profileId);

        /// <summary>
        ///     Removes all <see cref="JobProfile" /> from the database.
        /// </summary>
        void Clear();
    }
}
