/*
 * Accepts a database login and password with flags for Windows authentication, encryption and
 * server certificate trust.
 */
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.CentralizedUpgrade.WebApi
{
    public interface IDatabaseCredentialsProvider
    {
        void SetCredentials(string login, string password, bool isWinAuth, bool encrypt, bool trustServerCert);
    }
}
