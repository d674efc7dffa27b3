/*
 * Declares a WCF operation that stops services asynchronously, except those named in
 * ignoredServices.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace ValteMex.Administration.Common.WCF
{
    [ServiceContract]
    public interface IRemoteServiceManagerService
    {
        [OperationContract]
        Task StopAll(params string[] ignoredServices);
    }
}
