/*
 * WCF contract to start a preflight check over a set of package references and to cancel it. Both
 * calls are request-reply.
 */
using ValteMex.ReleaseManagement.Model;
using System.Collections.Generic;
using System.ServiceModel;

namespace ValteMex.Administration.Common.AdminService.WCF
{
    [ServiceContract]
    public interface IPreflightCheckService
    {
        [OperationContract]
        void Start(IEnumerable<PackageReference> packages);
        [OperationContract]
        void Cancel();
    }
}
