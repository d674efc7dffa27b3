/*
 * Lists installed .NET Framework versions by walking the NDP setup key in the local machine
 * registry. Each subkey whose name starts with "v" is read directly. If that subkey has no Version
 * value, its immediate subkeys are read instead, one level deep. A failure to open the root key,
 * or a missing root key, yields an empty array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using ValteMex.Logging;

namespace ValteMex.OrionImprovement.Client
{
    public class InstalledDotNet
    {
        static readonly Log log = new Log(); 
        
        public string Name { get; set; }
        public string Version { get; set; }
        public string ServicePack { get; set; }
        public string Kind { get; set; }
        public string Release { get; set; }

        public static InstalledDotNet[] GetInstalledVersions()
        {
            RegistryKey ndpKey = null;
            try
            {
                // OpenRemoteBaseKey with an empty machine name opens the local machine's hive.
                ndpKey = RegistryKey
                    .OpenRemoteBaseKey(RegistryHive.LocalMachine, "")
                    .OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\");
            }
            catch (Exception e)
            {
                log.WarnFormat("Could not open SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\.\r\n{0}", e);
                return new InstalledDotNet[0];
            }

            if (ndpKey == null)
            {
                return new InstalledDotNet[0];
            }

            var versions = new List<InstalledDotNet>();

            // ndpKey is known to be present here; an absent key returned an empty array above.
            using (ndpKey)
            {
                // Only subkeys whose names begin with "v", such as v4 or v3.5, are treated as
                // version keys.
                var versionKeyNames = ndpKey.GetSubKeyNames().Where(x => x.StartsWith("v")).ToArray();

                foreach (var versionKeyName in versionKeyNames)
                {
                    using (var versionKey = ndpKey.OpenSubKey(versionKeyName))
                    {
                        FindNetFwVersions(versionKey, versions, true);
                    }
                }
            }

            return versions.ToArray();
        }


        static void FindNetFwVersions(RegistryKey versionKey, List<InstalledDotNet> list, bool isTopLevel)
        {
            // The isTopLevel flag both limits recursion to one level and decides whether a found
            // entry gets a Kind taken from its own key name.
            var result = ReadNetFwVersion(versionKey, !isTopLevel);

            if (result != null)
            {
                list.Add(result);
                // A top-level key that has its own Version is added, and its children are not
                // examined.
                return;
            }

            if (isTopLevel)
            {
                foreach (var subKeyName in versionKey.GetSubKeyNames())
                {
                    using (var key = versionKey.OpenSubKey(subKeyName))
                    {
                        FindNetFwVersions(key, list, false);
                    }
                }
            }
        }

        static InstalledDotNet ReadNetFwVersion(RegistryKey versionKey, bool addFwKind)
        {
            // Version is cast straight to string, while SP and Release go through ToString, so
            // numeric values are accepted for those two. Missing values default to empty text.
            var installedVersion = (string) versionKey.GetValue("Version", "");
            var servicePack = versionKey.GetValue("SP", "").ToString();
            var release = versionKey.GetValue("Release", "").ToString();

            if (string.IsNullOrWhiteSpace(installedVersion))
            {
                return null;
            }

            // Key.Name is the full path. For ...\NDP\v4\Full, a child key gets Name "v4" and Kind
            // "Full", while a top-level key gets only its last segment as Name.
            var name = versionKey.Name.Split(new[] {@"\"}, StringSplitOptions.RemoveEmptyEntries);
            var nameValue = name.Last();
            var kindValue = "";

            if (addFwKind)
            {
                nameValue = name[name.Length - 2];
                kindValue = name.Last();
            }

            return new InstalledDotNet
            {
                Name = nameValue,
                Kind = kindValue,
                Version = installedVersion,
                ServicePack = servicePack,
                Release = release
            };
        }

        public override string ToString ()
        {
            return string.Format("Name: {0}, Version: {1}, ServicePack: {2}, Kind: {3}, Release: {4}", Name, Version, ServicePack, Kind, Release);
        }
    }
}
