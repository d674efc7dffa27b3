/*
 * Declares licensing queries: licensing mode checks, element counts, and the licensed node ids
 * with per-node license checks.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.LogMgmt.BusinessLayerProxy.Licensing
{
    public interface ILicenseInfo
    {
        bool IsBasicLicense();

        bool IsFullLicense();

        int GetMaxElementCount();

        int GetLicensedElementsCount();

        IEnumerable<int> GetLicensedNodes();

        bool IsFullLicensedNode(int nodeId);

        bool IsLicensedNode(int nodeId);
    }
}
