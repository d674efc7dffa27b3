/*
 * WCF contract with one request-reply operation that passes a database login and password, plus
 * flags for Windows authentication, encryption and server certificate trust.
 */
using System.ServiceModel;

namespace ValteMex.Administration.Common.AdminService.WCF
{
    [ServiceContract]
    public interface IDatabaseCredentialsService
    {
        [OperationContract]
        void SetCredentials(string login, string password, bool isWinAuth, bool encrypt, bool trustServerCert);
    }
}
