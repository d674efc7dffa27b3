/*
 * WCF contract through which installation progress arrives as installation session events, one
 * request-reply call per event.
 */
using System.ServiceModel;
using ValteMex.Administration.Contract.AdminService.Session;

namespace ValteMex.Administration.Common.AdminService.WCF
{
    [ServiceContract]
    public interface IInstallationStatusReportService
    {
        [OperationContract]
        void Report(InstallationSessionEvent progressEvent);
    }
}
