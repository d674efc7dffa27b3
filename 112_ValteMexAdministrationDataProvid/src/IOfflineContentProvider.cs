/*
 * Declares one method returning offline content as a HashSet of PackageReference values.
 */
using System.Collections.Generic;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.DataProviders
{
    public interface IOfflineContentProvider
    {
        HashSet<PackageReference> GetContent();
    }
}
