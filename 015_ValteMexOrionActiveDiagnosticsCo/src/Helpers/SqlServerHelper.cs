using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace ValteMex.Orion.ActiveDiagnostics.Core.Helpers
{
    public static class SqlServerHelper
    {
        private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        /// <summary>
        /// Lists the uninstall entries of the given registry view that have a DisplayName and pass the filter.
        /// </summary>
        public static List<ProgramInfo> GetInstalledPrograms(RegistryView view, Func<ProgramInfo, bool> filter)
        {
            var result = new List<ProgramInfo>();
            using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
            using (var uninstall = baseKey.OpenSubKey(UninstallKey, false))
            {
                if (uninstall == null)
                {
                    return result;
                }

                foreach (var name in uninstall.GetSubKeyNames())
                {
                    using (var entry = uninstall.OpenSubKey(name, false))
                    {
                        var displayName = entry?.GetValue("DisplayName") as string;
                        if (string.IsNullOrEmpty(displayName))
                        {
                            continue;
                        }

                        var program = new ProgramInfo { DisplayName = displayName };
                        if (filter == null || filter(program))
                        {
                            result.Add(program);
                        }
                    }
                }
            }

            return result;
        }
    }
}
