/*
 * GetContent returns a new, empty package set on every call, so callers never share one set.
 */
using ValteMex.ReleaseManagement.Model;
using System.Collections.Generic;

namespace ValteMex.Administration.DataProviders
{
    public class FakeOfflineContentProvider : IOfflineContentProvider
    {
        public HashSet<PackageReference> GetContent() => new HashSet<PackageReference> { };
    }
}
