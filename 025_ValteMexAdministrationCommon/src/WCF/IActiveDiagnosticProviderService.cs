/*
 * Declares a WCF service contract with one operation that returns the active diagnostic MSI as a
 * FileBytesResponse.
 */
using System.ServiceModel;
using ValteMex.Administration.Contract.AdminService.Session;

namespace ValteMex.Administration.Common.WCF
{
    [ServiceContract]
    public interface IActiveDiagnosticProviderService
    {
        [OperationContract]
        FileBytesResponse GetActiveDiagnosticMsi();
    }
}
