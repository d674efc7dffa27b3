using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.Core.Common
{
	public class WebSettingsDAL
    {
        public const string JobSchedulerHost = "JobSchedulerHost";
        public const string JobEngineUsername = "JobEngineUsername";
        public const string JobEnginePassword = "JobEnginePassword";

        /// <summary>
        /// Sets the Value of a Setting.
        /// </summary>
        /// <param name="settingName">Name of the Setting to set the Value for.</param>
        /// <param name="conn">An optional connection. Pass this in to use it, or the default one will be used.</param>
        public static void Set(string settingName, string settingValue, SqlConnection conn)
		{
			bool exists = true;

			try
			{
				// see if it is in there already
				Get(settingName, conn);
			}
			catch (KeyNotFoundException)
			{
				exists = false;
			}

			// build the sql
            using (var cmd = SqlHelper.GetTextCommand(""))
            {
                if (exists)
                {
                    cmd.CommandText = "UPDATE WebSettings SET SettingValue=@Value WHERE SettingName LIKE @Name";
                }
                else
                {
                    cmd.CommandText = "INSERT INTO WebSettings (SettingName, SettingValue) VALUES (@Name, @Value)";
                }

                cmd.Parameters.AddWithValue("@Name", settingName);
                cmd.Parameters.AddWithValue("@Value", settingValue);

                // execute it
                SqlHelper.ExecuteNonQuery(cmd, conn);
            }
		}
        public static void Set(string settingName, string settingValue)
        {
            Set(settingName, settingValue, null);
        }

		/// <summary>
		/// Gets the Value of a Setting.
		/// </summary>
		/// <param name="settingName">Name of the Setting to get the Value for.</param>
		/// <param name="conn">An optional connection. Pass this in to use it, or the default one will be used.</param>
        public static string Get(string settingName, SqlConnection conn)
		{
            using (var cmd = SqlHelper.GetTextCommand("SELECT SettingValue FROM WebSettings WHERE SettingName LIKE @Name"))
            {
                cmd.Parameters.AddWithValue("@Name", settingName);

                // and getr the value
                object scalar = SqlHelper.ExecuteScalar(cmd, conn);
                if (System.DBNull.Value == scalar || (scalar == null))
                {
                    throw new System.Collections.Generic.KeyNotFoundException(String.Format("No Web Setting with name \"{0}\" found.", settingName));
                }
                else
                {
                    return scalar.ToString();
                }
            }

		}

        public static string Get(string settingName)
        {
            return Get(settingName, null);
        }

        /// <summary>
        /// Gets the Value of a Setting; false, with a null value, when there is no such setting.
        /// </summary>
        public static bool TryGet(string settingName, out string settingValue)
        {
            using (var cmd = SqlHelper.GetTextCommand("SELECT SettingValue FROM WebSettings WHERE SettingName LIKE @Name"))
            {
                cmd.Parameters.AddWithValue("@Name", settingName);
                object scalar = SqlHelper.ExecuteScalar(cmd);
                settingValue = scalar == null || scalar == System.DBNull.Value ? null : scalar.ToString();
                return settingValue != null;
            }
        }
	}
}
