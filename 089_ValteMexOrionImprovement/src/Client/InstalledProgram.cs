/*
 * Gathers installed-program records from the uninstall keys in both the 64-bit and 32-bit registry
 * views and keeps only entries that pass fixed publisher or display-name text filters. The
 * resulting objects can then be enriched in place. CollectMsiInfo attaches Windows Installer
 * product and patch details to entries flagged as installer-based. CollectMicrosoftNonMsiUpdates
 * attaches update records from a separate registry key, matched by display name, and returns the
 * records that matched no program. Both enrichers mutate the objects passed in, so they run on a
 * collected set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;

namespace ValteMex.OrionImprovement.Client
{
    public class InstalledProgram
    {
        /// <summary>
        /// Pairs hive, view and subkey so one loop can scan both registry views.
        /// </summary>
        class RegistryPath
        { 
            public RegistryHive Hive { get; set; }
            public RegistryView View { get; set; }
            public string Key { get; set; }   
        }

        public string Id { get; private set; }
        public string DisplayName { get; private set; }
        public string DisplayVersion { get; private set; }
        public string Publisher { get; private set; }
        public bool IsWindowsInstaller { get; private set; }

        public MsiProduct MsiInfo { get; private set; }
        /// <summary>
        /// Stays null until CollectMicrosoftNonMsiUpdates finds updates with a matching name.
        /// </summary>
        public InstalledUpdate[] Updates { get; set; }

        public override string ToString()
        {
            // Each update goes on its own tab-indented line, and null Updates yields empty text.
            var updatesText = (Updates ?? new InstalledUpdate[0]).Aggregate(
                "", 
                (text, update) => string.Format("{0}\r\n\t{1}", text, update));

            return string.Format("Id: {0}, DisplayName: {1}, DisplayVersion: {2}, Publisher: {3}, IsWindowsInstaller: {4}\r\nMsiInfo: {5}\r\nUpdates: {6}", Id, DisplayName, DisplayVersion, Publisher, IsWindowsInstaller, MsiInfo, updatesText);
        }

        /// <summary>
        /// Nothing is de-duplicated across the two views, so a product listed in both yields two
        /// entries.
        /// </summary>
        public static InstalledProgram[] CollectFromAddRemovePrograms()
        {
            var uninstallKeys = new[]
            {
                new RegistryPath
                {
                    Key = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\", 
                    Hive = RegistryHive.LocalMachine, 
                    View = RegistryView.Registry64
                },
                new RegistryPath
                {
                    Key = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\", 
                    Hive = RegistryHive.LocalMachine, 
                    View = RegistryView.Registry32
                }
            };

            var results = new List<InstalledProgram>();

            foreach (var kr in uninstallKeys)
            {
                // If the uninstall key is missing in one view, that view is skipped rather than
                // treated as an error.
                using (var uninstallKey = RegistryKey.OpenBaseKey(kr.Hive, kr.View).OpenSubKey(kr.Key))
                {
                    if (uninstallKey == null)
                    {
                        continue;
                    }

                    foreach (var productKeyName in uninstallKey.GetSubKeyNames())
                    {
                        using (var productKey = uninstallKey.OpenSubKey(productKeyName))
                        {
                            // OpenSubKey returns null if the subkey disappeared between listing
                            // and opening.
                            if (productKey == null)
                            {
                                continue;
                            }
                        
                            var displayName = Convert.ToString(productKey.GetValue("DisplayName"));

                            if (string.IsNullOrWhiteSpace(displayName))
                            {
                                continue;
                            }

                            var systemComponent = Convert.ToString(productKey.GetValue("SystemComponent"));
                            // Convert.ToString turns a DWORD 1 into "1" and a missing value into
                            // empty text, so only an explicit 1 causes a skip.
                            if ("1".Equals(systemComponent))
                            {
                                continue;
                            }

                            var parentKeyName = Convert.ToString(productKey.GetValue("ParentKeyName"));
                            // Entries that carry any ParentKeyName are left out.
                            if (!string.IsNullOrWhiteSpace(parentKeyName))
                            {
                                continue;
                            }

                            var displayVersion = Convert.ToString(productKey.GetValue("DisplayVersion"));
                            var publisher = Convert.ToString(productKey.GetValue("Publisher"));

                            var result = new InstalledProgram
                            {
                                Id = productKeyName,
                                DisplayName = displayName,
                                DisplayVersion = displayVersion,
                                Publisher = publisher
                            };

                            var windowsInstaller = Convert.ToString(productKey.GetValue("WindowsInstaller"));
                            result.IsWindowsInstaller = "1".Equals(windowsInstaller);

                            // Keeps only products whose publisher contains ValteMex or whose name
                            // matches the known program list.
                            if (!result.IsPublisherValteMex() && !result.IsKnownInterestingProgram())
                            {
                                continue;
                            }

                            results.Add(result);
                        }
                    }
                }
            }

            return results.ToArray();
        }

        public static void CollectMsiInfo(ICollection<InstalledProgram> programs)
        {
            if (programs == null)
            {
                throw new ArgumentNullException("programs");
            }

            // Sets the Windows Installer UI level to silent for this process before the product
            // and patch queries.
            Installer.SetInternalUI(InstallUIOptions.Silent);

            var msiPrograms = programs.Where(x => x.IsWindowsInstaller);

            foreach (var program in msiPrograms)
            {
                // Only machine-context installs are looked up. When none matches the Id, the
                // program keeps a null MsiInfo.
                var productInstallation = ProductInstallation.GetProducts(program.Id, null, UserContexts.Machine).FirstOrDefault();

                if (productInstallation == null)
                {
                    continue;
                }

                program.MsiInfo = new MsiProduct
                {
                    ProductCode = productInstallation.ProductCode,
                    PackageCode = productInstallation.AdvertisedPackageCode,
                    ProductId = productInstallation.ProductId,
                    Version = productInstallation.ProductVersion,
                    UpgradeCode = productInstallation["UpgradeCode"]
                };

                // Null patch code and null user SID select every patch registered for this product
                // in machine context, whatever its state.
                var patches = PatchInstallation.GetPatches(
                    null,
                    productInstallation.ProductCode,
                    null,
                    UserContexts.Machine,
                    PatchStates.All).ToArray();

                // State is stored as the name of the patch state enum value.
                var ns = patches.Select(
                        x => new MsiPatch
                        {
                            DisplayName = x.DisplayName,
                            PatchCode = x.PatchCode,
                            State = x.State.ToString(),
                            Uninstallable = x.Uninstallable
                        })
                    .ToArray();

                program.MsiInfo.Patches = ns;
            }
        }

        /// <summary>
        /// Builds a case-insensitive map from program name to update list and assigns each list to
        /// the first program whose DisplayName matches. The entry is then removed, so a second
        /// program with the same name gets no updates. Every list left in the map is flattened into
        /// the return value. For example, programs A and B with updates for A and C return only the
        /// C updates.
        /// </summary>
        public static InstalledUpdate[] CollectMicrosoftNonMsiUpdates(ICollection<InstalledProgram> programs)
        {
            if (programs == null)
            {
                throw new ArgumentNullException("programs");
            }

            var updatesByProgram = new Dictionary<string, List<InstalledUpdate>>(StringComparer.OrdinalIgnoreCase);
            CollectUpdatesByProgramName(updatesByProgram);

            foreach (var program in programs)
            {
                // DisplayName must be non-null here because Dictionary throws on a null key.
                // Entries from CollectFromAddRemovePrograms always have a non-blank name.
                if (!updatesByProgram.ContainsKey(program.DisplayName))
                {
                    continue;
                }

                var u = updatesByProgram[program.DisplayName];
                updatesByProgram.Remove(program.DisplayName);

                program.Updates = u.ToArray();
            }

            return updatesByProgram.SelectMany(x => x.Value).ToArray();
        }

        /// <summary>
        /// Both registry views feed the same dictionary, so a name found in both views gets the
        /// 64-bit updates first and the 32-bit ones appended.
        /// </summary>
        static void CollectUpdatesByProgramName(Dictionary<string, List<InstalledUpdate>> updatesByProgram)
        {
            var uninstallKeys = new[]
            {
                new RegistryPath
                {
                    Key = @"SOFTWARE\Microsoft\Updates\", 
                    Hive = RegistryHive.LocalMachine, 
                    View = RegistryView.Registry64
                },
                new RegistryPath
                {
                    Key = @"SOFTWARE\Microsoft\Updates\", 
                    Hive = RegistryHive.LocalMachine, 
                    View = RegistryView.Registry32
                }
            };

            foreach (var kr in uninstallKeys)
            {
                using (var uninstallKey = RegistryKey.OpenBaseKey(kr.Hive, kr.View).OpenSubKey(kr.Key))
                {
                    if (uninstallKey == null)
                    {
                        continue;
                    }

                    CollectUpdatesByProgramName(uninstallKey, updatesByProgram);
                }
            }
        }

        static void CollectUpdatesByProgramName(RegistryKey uninstallKey, Dictionary<string, List<InstalledUpdate>> updatesByProgram)
        {
            foreach (var name in uninstallKey.GetSubKeyNames())
            {
                // Subkey names are filtered with the same text test used for display names, before
                // the key is opened.
                if (!IsKnownInterestingProgram(name))
                {
                    continue;
                }

                using (var productKey = uninstallKey.OpenSubKey(name))
                {
                    if (productKey == null)
                    {
                        continue;
                    }

                    List<InstalledUpdate> updates;

                    if (updatesByProgram.ContainsKey(name))
                    {
                        updates = updatesByProgram[name];
                    }
                    else
                    {
                        updates = new List<InstalledUpdate>();
                        updatesByProgram[name] = updates;
                    }

                    CollectUpdatesForProgram(productKey, name, updates);
                }
            }
        }

        /// <summary>
        /// Each subkey of a program key becomes one update. Missing PackageName or PackageVersion
        /// values become empty text.
        /// </summary>
        static void CollectUpdatesForProgram(RegistryKey productKey, string programName, List<InstalledUpdate> updates)
        {
            foreach (var updateName in productKey.GetSubKeyNames())
            {
                using (var updateKey = productKey.OpenSubKey(updateName))
                {
                    if (updateKey == null)
                    {
                        continue;
                    }

                    var update = new InstalledUpdate
                    {
                        Name = updateName,
                        ProgramName = programName,
                        PackageName = Convert.ToString(updateKey.GetValue("PackageName")),
                        PackageVersion = Convert.ToString(updateKey.GetValue("PackageVersion"))
                    };

                    updates.Add(update);
                }
            }
        }

        /// <summary>
        /// Matches any of five fixed substrings anywhere in the name, ignoring case. A null name
        /// throws.
        /// </summary>
        static bool IsKnownInterestingProgram(string displayName)
        {
            if (displayName == null)
            {
                throw new ArgumentNullException("displayName");
            }

            var hasIIS = displayName.IndexOf("IIS", StringComparison.OrdinalIgnoreCase) != -1;
            var hasSqlServer = displayName.IndexOf("Sql Server", StringComparison.OrdinalIgnoreCase) != -1;
            var hasVisualC = displayName.IndexOf("Visual C++", StringComparison.OrdinalIgnoreCase) != -1;
            var hasDotNet = displayName.IndexOf(".NET Framework", StringComparison.OrdinalIgnoreCase) != -1;
            var hasWinPCap = displayName.IndexOf("WinPcap", StringComparison.OrdinalIgnoreCase) != -1;

            return
                hasIIS
                || hasSqlServer
                || hasVisualC
                || hasDotNet
                || hasWinPCap;
        }

        bool IsKnownInterestingProgram()
        {
            return IsKnownInterestingProgram(DisplayName);
        }

        /// <summary>
        /// A blank publisher never matches; otherwise the test is a case-insensitive substring
        /// search.
        /// </summary>
        bool IsPublisherValteMex()
        {
            if (string.IsNullOrWhiteSpace(Publisher))
            {
                return false;
            }

            return Publisher.IndexOf("ValteMex", StringComparison.OrdinalIgnoreCase) != -1;
        }
    }
}
