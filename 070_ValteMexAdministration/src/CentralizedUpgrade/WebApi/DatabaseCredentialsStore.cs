/*
 * Keeps the latest database credentials in memory: SetCredentials replaces them with a new object,
 * Clear resets them to DatabaseCredentials.Default, and GetCredentials returns whatever is held.
 */
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.CentralizedUpgrade.WebApi
{
    public class DatabaseCredentialsStore : IDatabaseCredentialsStore
    {
        /// <summary>
        /// Null until SetCredentials or Clear is first called, so GetCredentials can return null.
        /// </summary>
        private DatabaseCredentials databaseCredentials;

        public DatabaseCredentials GetCredentials()
        {
            return this.databaseCredentials;
        }

        public void SetCredentials(string login, string password, bool isWinAuth, bool encrypt, bool trustServerCert)
        {
            this.databaseCredentials = new DatabaseCredentials
            {
                Login = login,
                Password = password,
                IsWindowsAuth = isWinAuth,
                EncryptConnection = encrypt,
                TrustServerCertificate = trustServerCert
            };
        }

        public void Clear()
        {
            this.databaseCredentials = DatabaseCredentials.Default;
        }
    }
}
