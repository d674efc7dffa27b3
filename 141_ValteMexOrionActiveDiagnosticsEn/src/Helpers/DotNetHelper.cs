using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using ValteMex.Orion.ActiveDiagnostics.Common;

namespace ValteMex.Orion.ActiveDiagnostics.Core.Helpers
{
    public static class DotNetHelper
    {
        private const string NetFx4Key = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full";

        /// <summary>
        /// The .NET 4 library folder under the Windows folder.
        /// </summary>
        private const string NetFx4Folder = @"Microsoft.NET\Framework64\v4.0.30319";

        public static Version GetVersionFromRegistry(OrionServerInfo server)
        {
            return GetVersionFromRegistry(server.ServerName);
        }

        /// <summary>
        /// The file version of the server's System.Runtime.Serialization.dll, which .NET updates replace.
        /// </summary>
        public static Version GetSrsDllVersion(OrionServerInfo server)
        {
            return GetFrameworkFileVersion(server.ServerName, "System.Runtime.Serialization.dll");
        }

        /// <summary>
        /// The file version of the server's mscorlib.dll, which .NET updates replace.
        /// </summary>
        public static Version GetMscDllVersion(OrionServerInfo server)
        {
            return GetFrameworkFileVersion(server.ServerName, "mscorlib.dll");
        }

        /// <summary>
        /// The .NET updates are complete when both libraries come from the .NET release that the
        /// registry reports (same major and minor version, build not older). A version that could
        /// not be read (0.0) passes here; the caller reports such servers as unverified.
        /// </summary>
        public static bool AreDotNetKbsOk(Version osVersion, Version dotNetVersion, Version srsVersion, Version mscVersion)
        {
            var unread = new Version(0, 0);
            if (osVersion == unread || dotNetVersion == unread || srsVersion == unread || mscVersion == unread)
            {
                return true;
            }

            return IsFromRelease(srsVersion, dotNetVersion) && IsFromRelease(mscVersion, dotNetVersion);
        }

        private static bool IsFromRelease(Version fileVersion, Version release)
        {
            return fileVersion.Major == release.Major && fileVersion.Minor == release.Minor && fileVersion.Build >= release.Build;
        }

        /// <summary>
        /// Reads the file of another machine through its admin share. Returns 0.0 when the file
        /// cannot be read.
        /// </summary>
        private static Version GetFrameworkFileVersion(string serverName, string fileName)
        {
            try
            {
                var isLocal = string.IsNullOrEmpty(serverName) || string.Equals(serverName, Environment.MachineName, StringComparison.OrdinalIgnoreCase);
                var windowsFolder = isLocal ? Environment.GetFolderPath(Environment.SpecialFolder.Windows) : @"\\" + serverName + @"\admin$";
                var info = FileVersionInfo.GetVersionInfo(Path.Combine(windowsFolder, NetFx4Folder, fileName));
                return new Version(info.FileMajorPart, info.FileMinorPart, info.FileBuildPart, info.FilePrivatePart);
            }
            catch (Exception)
            {
                // unreadable file: reported as 0.0 below
            }

            return new Version(0, 0);
        }

        /// <summary>
        /// Reads the .NET Framework 4 version from the server's registry (remote registry for another machine).
        /// Returns 0.0 when the value cannot be read.
        /// </summary>
        public static Version GetVersionFromRegistry(string serverName)
        {
            try
            {
                var isLocal = string.IsNullOrEmpty(serverName) || string.Equals(serverName, Environment.MachineName, StringComparison.OrdinalIgnoreCase);
                using (var baseKey = isLocal
                    ? RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)
                    : RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, serverName))
                using (var key = baseKey.OpenSubKey(NetFx4Key, false))
                {
                    Version version;
                    if (key != null && Version.TryParse(key.GetValue("Version") as string, out version))
                    {
                        return version;
                    }
                }
            }
            catch (Exception)
            {
                // unreadable registry: reported as 0.0 below
            }

            return new Version(0, 0);
        }
    }
}
