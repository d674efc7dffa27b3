/*
 * Answers IVmanIntegrationProvider by reading two rows of the WebSettings database table.
 * IsIntegrated and GetVersion each pass a key from the nested Constants class to GetSettingValue.
 * Every call builds and disposes its own SQL text command through SqlHelper. A database failure is
 * logged and returns null, which IsIntegrated turns into false and GetVersion into a null version.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;

using ValteMex.Orion.Common;
using ValteMex.Data.SQL;

namespace ValteMex.Administration.Installer.AuxiliarySuites.Virtualization
{
    public class VmanIntegrationProvider : IVmanIntegrationProvider
    {
        private static class Constants
        {
            public const string IntegrationEnabledFlagSettingKey = "VManIntegrationEnabled";
            public const string VersionSettingKey = "VManVersion";
        }
        private readonly ILogger log;

        public VmanIntegrationProvider(Func<System.Type, ILogger> logerFactory)
        {
            this.log = logerFactory(this.GetType());
        }

        /// <summary>
        /// This is true only for a value equal to bool.TrueString when case is ignored. "True" and
        /// "TRUE" pass, while "1", "yes", null or an empty string do not.
        /// </summary>
        public bool IsIntegrated()
        {
            string settingValue = this.GetSettingValue(Constants.IntegrationEnabledFlagSettingKey);
            return !string.IsNullOrEmpty(settingValue) 
                && string.Equals(bool.TrueString, settingValue, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Version.TryParse fails on null or on text such as "abc", giving null, while "4.6.0"
        /// gives that version.
        /// </summary>
        public Version GetVersion()
        {
            Version version;
            return Version.TryParse(this.GetSettingValue(Constants.VersionSettingKey), out version) ? version : null;
        }

        private string GetSettingValue(string settingName)
        {
            try
            {
                // The query assigns SettingValue to an output parameter instead of returning rows,
                // which is why ExecuteNonQuery is enough. When no row matches, nothing is assigned
                // and the check below returns null.
                using (var getSettingValueCommand =
                    SqlHelper.GetTextCommand("SELECT @SettingValue = SettingValue FROM WebSettings WHERE SettingName LIKE @Name"))
                {
                    SqlParameter settingValueParameter = new SqlParameter("@SettingValue", SqlDbType.NVarChar, Int32.MaxValue)
                    {
                        Direction = ParameterDirection.Output,
                    };
                    getSettingValueCommand.Parameters.Add(settingValueParameter);

                    // The name is compared with LIKE, so the key is treated as a pattern and not
                    // as a plain equality value.
                    getSettingValueCommand.Parameters.AddWithValue("@Name", settingName);

                    SqlHelper.ExecuteNonQuery(getSettingValueCommand);
                    var settingValue = settingValueParameter.Value;
                    // Both null and DBNull mean nothing was assigned. Any other value is cast to
                    // string.
                    if (settingValue != null && !DBNull.Value.Equals(settingValue))
                    {
                        return (string) settingValue;
                    }

                    return null;
                }
            }
            catch (Exception e)
            {
                this.log.Error($"Error occured during loading settings value for '{settingName}' from database.", e);
                return null;
            }
        }
    }
}
