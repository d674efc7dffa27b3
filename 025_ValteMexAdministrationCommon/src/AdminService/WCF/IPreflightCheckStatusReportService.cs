/*
 * WCF contract through which preflight check progress arrives as installation session events, one
 * request-reply call per event.
 */
using System.ServiceModel;
using ValteMex.Administration.Contract.AdminService.Session;

namespace ValteMex.Administration.Common.AdminService.WCF
{
    [ServiceContract]
    public interface IPreflightCheckStatusReportService
    {
        [OperationContract]
        void Report(InstallationSessionEvent progressEvent);
    }
}
