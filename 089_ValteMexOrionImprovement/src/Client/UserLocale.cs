/*
 * Reads the regional settings of the three built-in service accounts from their hives under
 * HKEY_USERS, looking each account up by its well-known SID. A missing key or any exception while
 * opening it yields an entry with only the user name set. A missing or unreadable value becomes
 * the text "(null)". GetSystemUserLocales therefore always returns exactly three entries, in the
 * order Network Service, Local Service, Local System.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using ValteMex.Logging;

namespace ValteMex.OrionImprovement.Client
{
    public class UserLocale
    {
        private static readonly Log log = new Log();

        public string UserName { get; set; }
        public string Locale { get; set; }
        public string LocaleName { get; set; }

        public static UserLocale[] GetSystemUserLocales()
        {
            var locales = new List<UserLocale>();
            var networkService = GetUserLocale("Network Service", "S-1-5-20");
            locales.Add(networkService);
            var localService = GetUserLocale("Local Service", "S-1-5-19");
            locales.Add(localService);
            var localSystem = GetUserLocale("Local System", "S-1-5-18");
            locales.Add(localSystem);
            return locales.ToArray();
        }

        private static UserLocale GetUserLocale(string userName, string userSid)
        {
            try
            {
                // OpenSubKey returns null when the account's hive is not loaded or the path is
                // absent, which is handled just below instead of throwing.
                using (var key = Registry.Users.OpenSubKey($@"{userSid}\Control Panel\International"))
                {
                    if (key == null)
                    {
                        return new UserLocale { UserName = userName };
                    }
                    var locale = ReadValue(key, "Locale");
                    var localeName = ReadValue(key, "LocaleName");
                    return new UserLocale { UserName = userName, Locale = locale, LocaleName = localeName };
                }
            }
            catch (Exception e)
            {
                log.WarnFormat("Error reading Locale for {0}({1}).\r\n{2}", userName, userSid, e);
                return new UserLocale { UserName = userName };
            }
        }

        private static string ReadValue(RegistryKey key, string valueName)
        {
            try
            {
                var value = key.GetValue(valueName);
                // GetValue gives null for an absent value; that case and read errors both come
                // back as the literal "(null)". A missing key instead leaves Locale and LocaleName
                // as real nulls, so the two cases print differently.
                return value != null ? Convert.ToString(value) : "(null)";
            }
            catch (Exception e)
            {
                log.WarnFormat("Couldn't read {0}\\{1}.\r\n{2}", key.Name, valueName, e);
                return "(null)";
            }
        }

        public override string ToString()
        {
            return $"UserName: {UserName}, Locale: {Locale}, LocaleName: {LocaleName}";
        }
    }
}
