/*
 * Calculates a read-only collection of package references from a WebPuaUpdateOptions instance.
 */
using System.Collections.Generic;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdatePathResolver.WebPua
{
    public interface IWebPuaUpdatePathResolver
    {
        IReadOnlyCollection<PackageReference> Calculate(WebPuaUpdateOptions options);
    }
}
