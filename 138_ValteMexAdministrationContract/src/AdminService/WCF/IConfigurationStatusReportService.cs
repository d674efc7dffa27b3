/*
 * WCF contract for pushing InstallationSessionEvent reports. Report is not one-way, so each caller
 * waits for the service's reply.
 */
using System.ServiceModel;
using ValteMex.Administration.Contract.AdminService.Session;

namespace ValteMex.Administration.Contract.AdminService.WCF
{
    [ServiceContract]
    public interface IConfigurationStatusReportService
    {
        [OperationContract]
        void Report(InstallationSessionEvent progressEvent);
    }
}
