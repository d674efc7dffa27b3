/*
 * Works out this machine's licensing role when Load is called. The license server flag comes from
 * comparing the machine name, ignoring case, with the primary engine's server name in the
 * database. The standby flag comes from a high availability registry value, and the demo flag from
 * OrionConfiguration. Each property setter logs its new value, so the object initializer in Load
 * logs all three.
 */
using System;
using System.Data.SqlClient;
using Microsoft.Win32;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.Licensing
{
    public class MachineConfiguration
    {
        private static readonly Log Log = new Log();

        private bool _isLicenseServer;

        private bool _isStandby;

        private bool _isDemoServer;

        private const string HIGHAVAILABILITY_SUBKEY_PATH = @"SOFTWARE\ValteMex\HighAvailability";

        public bool IsLicenseServer
        {
            get { return _isLicenseServer; }
            set
            {
                _isLicenseServer = value;
                Log.Debug($"'{nameof(IsLicenseServer)}' is {value}");
            }
        }

        public bool IsStandby
        {
            get { return _isStandby; }
            set
            {
                _isStandby = value;
                Log.Debug($"'{nameof(IsStandby)}' is {value}");
            }
        }

        public bool IsDemoServer
        {
            get { return _isDemoServer; }
            set
            {
                _isDemoServer = value;
                Log.Debug($"'{nameof(IsDemoServer)}' is {value}");
            }
        }

        public static MachineConfiguration Load()
        {
            using (Log.Block())
            {
                string licenseHostName = LoadLicenseServerHostName();
                // If the query returns no row, Convert.ToString of null yields an empty string, so
                // the machine is not treated as the license server.
                bool isLicenseServer = (Environment.MachineName).Equals(licenseHostName, StringComparison.OrdinalIgnoreCase);
                bool isStandby = GetIsStandby();

                return new MachineConfiguration
                {
                    IsLicenseServer = isLicenseServer,
                    IsStandby = isStandby,
                    IsDemoServer = OrionConfiguration.IsDemoServer
                };
            }
        }

        public static string LoadLicenseServerHostName()
        {
            // When several primary engines are listed, the one with the most recent KeepAlive is
            // taken.
            using (var command = SqlHelper.GetTextCommand("SELECT TOP 1 ServerName FROM dbo.Engines WITH (NOLOCK) WHERE ServerType = 'Primary' ORDER BY KeepAlive DESC"))
            {
                return Convert.ToString(SqlHelper.ExecuteScalar(command));
            }
        }

        private static bool GetIsStandby()
        {
            // True only for a RunType ending in Standby, ignoring case; a missing key or value
            // gives an empty string and therefore false.
            return GetRunTypeValue().EndsWith("Standby", StringComparison.OrdinalIgnoreCase);
        }

        private static string GetRunTypeValue()
        {
            // Reads the 32-bit registry view, so on a 64-bit system the key is looked up where
            // 32-bit processes see it.
            using (var baseRegistryKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            using (var subKey = baseRegistryKey.OpenSubKey(HIGHAVAILABILITY_SUBKEY_PATH))
            {
                if (subKey == null)
                {
                    return string.Empty;
                }

                var runTypeObj = subKey.GetValue("RunType");
                return runTypeObj == null ? string.Empty : Convert.ToString(runTypeObj);
            }
        }
    }
}
