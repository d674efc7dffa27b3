/*
 * Internal licensing operations; the members match the business-layer service's licensing region,
 * except that ActivateEvaluation and CanActivateEvaluation appear only here and
 * HasEvaluationExpired only there.
 */
using ValteMex.Orion.LogMgmt.Contract.Models.Enums;

namespace ValteMex.Orion.LogMgmt.Contract
{
    internal interface ILicensingService
    {
        bool IsLicenseValid();

        LicensingMode GetLicensingMode();

        int GetMaxElementCount();

        int GetLicensedElementsCount();

        int[] GetLicensedNodes();

        bool IsFullLicenseValid();

        bool IsFullLicensedNode(int nodeId);

        bool IsLicensedNode(int nodeId);

        int[] GetNodeIdsWithMonitoredFlag();

        LogSourceType[] GetLicensedLogSourceTypes();

        int GetAvailableLicenseCount();

        void ForceToRefreshLicense();

        bool ActivateEvaluation();

        bool CanActivateEvaluation();
    }
}
