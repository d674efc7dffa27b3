using System.Data.Common;
using System.Security.Cryptography;
using ValteMex.Orion.Common.Helpers;

namespace ValteMex.Orion.Common
{
    /// <summary>
    /// A SQL connection string whose password is kept encrypted (machine-scope data protection)
    /// in the stored form, under the key "Encrypted Password"; the usable form carries the plain
    /// "Password". Parse takes either form.
    /// </summary>
    public class EncryptedConnectionString
    {
        private const string PasswordKey = "Password";
        private const string EncryptedPasswordKey = "Encrypted Password";

        private readonly DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
        private readonly IDataProtectionHelper protection = new DataProtectionHelper();

        public void Parse(string connectionString)
        {
            builder.ConnectionString = connectionString;
            object encrypted;
            if (builder.TryGetValue(EncryptedPasswordKey, out encrypted))
            {
                builder.Remove(EncryptedPasswordKey);
                builder[PasswordKey] = protection.Decrypt((string)encrypted, DataProtectionScope.LocalMachine);
            }
        }

        public void SetValue(string key, object value)
        {
            builder[key] = value;
        }

        /// <summary>
        /// True gives the form to store as it is (password encrypted); false the connection string
        /// to open a connection with.
        /// </summary>
        public string BuildConnectionString(bool asIsConnectionString)
        {
            var result = new DbConnectionStringBuilder { ConnectionString = builder.ConnectionString };
            object password;
            if (asIsConnectionString && result.TryGetValue(PasswordKey, out password))
            {
                result.Remove(PasswordKey);
                result[EncryptedPasswordKey] = protection.Encrypt((string)password, DataProtectionScope.LocalMachine);
            }
            return result.ConnectionString;
        }
    }
}
