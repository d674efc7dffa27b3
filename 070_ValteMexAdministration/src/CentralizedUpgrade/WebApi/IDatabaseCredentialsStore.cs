/*
 * Stores database credentials: SetCredentials records the login, password and flags,
 * GetCredentials returns a DatabaseCredentials, and Clear removes them.
 */
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.CentralizedUpgrade.WebApi
{
    public interface IDatabaseCredentialsStore
    {
        DatabaseCredentials GetCredentials();

        void SetCredentials(string login, string password, bool isWinAuth, bool encrypt, bool trustServerCert);

        void Clear();
    }
}
