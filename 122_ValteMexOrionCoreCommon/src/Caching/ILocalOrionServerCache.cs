/*
 * Declares a contract that returns the local OrionServer model and an integer site ID.
 */
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.Caching
{

    public interface ILocalOrionServerCache
    {
        OrionServer GetLocalOrionServer();
        int GetLocalOrionServerSiteID();
    }

} // namespace ValteMex.Orion.Core.Common.Caching
