namespace ValteMex.Administration.Common.ObjectModel
{
    /// <summary>
    /// The database account chosen for the upgrade's configuration run.
    /// </summary>
    public class DatabaseCredentials
    {
        public static DatabaseCredentials Default => new DatabaseCredentials();

        public string Login { get; set; }

        public string Password { get; set; }

        public bool IsWindowsAuth { get; set; }

        public bool EncryptConnection { get; set; }

        public bool TrustServerCertificate { get; set; }
    }
}
