// Licensing values kept in the registry beside the licence store (under Utility.RegRoot): remaining days per
// licence, the earliest clock roll-back seen, the online check interval, the customer id and the contact details.
using System;
using System.Globalization;
using Microsoft.Win32;
using ValteMex.Licensing.Framework.UI;

namespace ValteMex.Licensing.Framework
{
    internal static class RegistryUtil
    {
        private const string StatusKey = "Status";
        private const string ContactKey = "RegistrationContact";

        private static RegistryKey Open(string subKey)
        {
            return Registry.LocalMachine.CreateSubKey(subKey == null ? Utility.RegRoot : Utility.RegRoot + "\\" + subKey);
        }

        private static object Read(string subKey, string name)
        {
            using (var key = Open(subKey))
                return key.GetValue(name);
        }

        private static void Write(string subKey, string name, object value)
        {
            using (var key = Open(subKey))
                key.SetValue(name, value);
        }

        private static string StatusName(string serialNumber, LicenseType type)
        {
            return serialNumber + "_" + ((byte)type).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Remaining days recorded for a licence; 0 when none is recorded.
        /// </summary>
        public static int GetLicenseStatus(string serialNumber, LicenseType type)
        {
            var value = Read(StatusKey, StatusName(serialNumber, type));
            return value == null ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        public static void SetLicenseStatus(string serialNumber, LicenseType type, int daysLeft)
        {
            Write(StatusKey, StatusName(serialNumber, type), daysLeft);
        }

        /// <summary>
        /// Sets the remaining days of every evaluation and evaluation extension to 0.
        /// </summary>
        public static void DisableAllEvals()
        {
            using (var key = Open(StatusKey))
            {
                foreach (var name in key.GetValueNames())
                {
                    if (name.EndsWith("_" + (byte)LicenseType.Evaluation, StringComparison.Ordinal) ||
                        name.EndsWith("_" + (byte)LicenseType.EvalExtension, StringComparison.Ordinal))
                    {
                        key.SetValue(name, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Earliest clock roll-back seen; DateTime.MaxValue when none.
        /// </summary>
        public static DateTime GetEarliestTamperDate()
        {
            var value = Read(null, "EarliestTamperDate") as string;
            return value == null ? DateTime.MaxValue : DateTime.FromBinary(long.Parse(value, CultureInfo.InvariantCulture));
        }

        public static void SetEarliestTamperDate(DateTime date)
        {
            Write(null, "EarliestTamperDate", date.ToBinary().ToString(CultureInfo.InvariantCulture));
        }

        public static int GetLicenseCheckFrequencyOverrideH()
        {
            var value = Read(null, "LicenseCheckFrequencyOverrideH");
            return value == null ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        public static void SetLicenseCheckFrequencyOverrideH(int hours)
        {
            Write(null, "LicenseCheckFrequencyOverrideH", hours);
        }

        public static string GetCustomerId()
        {
            return Read(null, "CustomerId") as string;
        }

        public static UserDetailsData GetLocalRegistrationContactInfo()
        {
            return new UserDetailsData
            {
                FirstName = Read(ContactKey, "FirstName") as string,
                LastName = Read(ContactKey, "LastName") as string,
                Email = Read(ContactKey, "Email") as string,
                Phone = Read(ContactKey, "Phone") as string
            };
        }

        public static void SaveLocalRegistrationContactInfo(UserDetailsData data)
        {
            Write(ContactKey, "FirstName", data.FirstName ?? string.Empty);
            Write(ContactKey, "LastName", data.LastName ?? string.Empty);
            Write(ContactKey, "Email", data.Email ?? string.Empty);
            Write(ContactKey, "Phone", data.Phone ?? string.Empty);
        }

        /// <summary>
        /// When the contact details were last saved (UTC); DateTime.MinValue when never.
        /// </summary>
        public static DateTime GetRegistrationContactInfoLastSaveDate()
        {
            var value = Read(ContactKey, "LastSaveDate") as string;
            return value == null ? DateTime.MinValue : DateTime.FromBinary(long.Parse(value, CultureInfo.InvariantCulture));
        }

        public static void SetRegistrationContactInfoLastSaveDate(DateTime date)
        {
            Write(ContactKey, "LastSaveDate", date.ToBinary().ToString(CultureInfo.InvariantCulture));
        }
    }
}
