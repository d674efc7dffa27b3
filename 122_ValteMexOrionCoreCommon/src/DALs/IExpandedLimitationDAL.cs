/*
 * Reads, deletes and upserts ExpandedLimitation records tied to a limitation ID. Deletes can be
 * narrowed to one entity type, to types outside a given set, or to orphans, and each delete
 * returns an int.
 */
using ValteMex.Orion.Core.Models.Limitations;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.DALs;

public interface IExpandedLimitationDAL
{
    IEnumerable<ExpandedLimitation> GetExpandedLimitationsByLimitationId(int limitationId);
    int DeleteExpandedLimitations(int limitationId);
    int DeleteExpandedLimitationsByEntity(int limitationId, string entityType);
    int DeleteExpandedLimitationsOfUnknownTypes(int limitationId, ISet<string> knownEntityTypes);
    int DeleteExpandedLimitationOrphans();
    /// <returns><c>true</c> if a new extended limitation was added, <c>false</c> otherwise.</returns>
    bool UpsertExpandedLimitation(ExpandedLimitation expandedLimitation);
}
