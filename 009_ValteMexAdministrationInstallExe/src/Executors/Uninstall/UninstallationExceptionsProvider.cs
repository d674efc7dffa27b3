/*
 * Builds the lists of file-system paths and registry keys that an uninstall should leave in place.
 * GetPathsToIgnore gathers candidate directories from two sources: the folders of a related
 * product detected through Windows Installer, and two fixed folder names resolved under both the
 * configured and the default install roots. It then keeps only the candidates that lie under the
 * given root and exist. GetRegistryKeysToIgnore starts from a fixed set of keys, adds service and
 * installer keys when legacyOrion is true, and keeps only the keys that can be opened. Both
 * results are lazy LINQ queries, so the existence checks run when the caller enumerates them, and
 * again on every re-enumeration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Registry;
using ValteMex.Administration.WindowsServices;
using SystemInterface.IO;

namespace ValteMex.Administration.InstallExecutor.Executors.Uninstall
{
    public class UninstallationExceptionsProvider : IUninstallationExceptionsProvider
    {
        /// <summary>
        /// Relative folder names, not full paths; IgnorePathInInstallationFolder appends each one
        /// to two different install roots.
        /// </summary>
        private static readonly string SqlExpressDefaultDirectoryName = "SqlExpress";
        private static readonly string DntDefaultDirectoryName = "Desktop Notification Tool";

        private static readonly string NetworkTopologyMapperDefaultDirectoryName = "Network Topology Mapper";
        private static readonly string NetworkTopologyMapperOpenSSLDirectoryName = "OpenSSL";
        private static readonly string NetworkTopologyMapperLicensingFileName = "license.dat";
        /// <summary>
        /// Windows Installer upgrade code passed to ProductInstallation.GetRelatedProducts; the
        /// folders and licensing file named above are only considered when a product with this code
        /// is installed.
        /// </summary>
        private static readonly string NetworkTopologyMapperUpgradeCode = "{73324261-E83C-450F-990A-C8EFCA81F261}";

        private readonly IInstallerPathsProvider installerPathsProvider;
        private readonly IRegistryProvider registryProvider;
        private readonly IDirectory directory;
        private readonly ICurrentOrionConfiguration currentOrionConfiguration;

        public UninstallationExceptionsProvider(IInstallerPathsProvider installerPathsProvider, IRegistryProvider registryProvider, IDirectory directory, ICurrentOrionConfiguration currentOrionConfiguration)
        {
            Require.NotNull(installerPathsProvider, nameof(installerPathsProvider));
            Require.NotNull(registryProvider, nameof(registryProvider));
            Require.NotNull(directory, nameof(directory));
            Require.NotNull(currentOrionConfiguration, nameof(currentOrionConfiguration));

            this.installerPathsProvider = installerPathsProvider;
            this.registryProvider = registryProvider;
            this.directory = directory;
            this.currentOrionConfiguration = currentOrionConfiguration;
        }

        public IEnumerable<string> GetPathsToIgnore(string rootPath, bool legacyOrion)
        {
            Require.NotEmpty(rootPath);

            // Candidates are added in a fixed order: related-product paths first, then each fixed
            // folder at two roots. The list may hold duplicates until Distinct runs.
            var pathsToIgnore = new List<string>();
            pathsToIgnore.AddRange(NtmPathsIfExist());

            IgnorePathInInstallationFolder(SqlExpressDefaultDirectoryName, pathsToIgnore);
            IgnorePathInInstallationFolder(DntDefaultDirectoryName, pathsToIgnore);

            // This is a plain, case-insensitive string prefix test. With rootPath "C:\Program
            // Files", "C:\Program Files\App\SqlExpress" stays, "D:\Data\SqlExpress" is dropped,
            // and "C:\Program Files (x86)\App" also matches. Distinct then uses the default
            // ordinal comparer, so two entries that differ only in case both survive.
            var allPathsIgnoredExceptLegacyOrion = pathsToIgnore
                .Where(p => p.StartsWith(rootPath, StringComparison.InvariantCultureIgnoreCase))
                .Distinct()
                .ToList();

            // Existence is checked through the injected IDirectory, not through the static
            // Directory class that NtmPathsIfExist uses.
            return CleanUpNonExistingIgnorePaths(allPathsIgnoredExceptLegacyOrion);
        }

        public IEnumerable<KnownRegistryPath> GetRegistryKeysToIgnore(bool legacyOrion)
        {
            // The six keys below are candidates whatever legacyOrion is, each pairing a hive with
            // a subkey path relative to it. Plain Software and Software\Wow6432Node variants are
            // both listed because the final filter opens each path literally and keeps whichever
            // exists.
            var knownRegistryPaths = new List<KnownRegistryPath>
            {
                new KnownRegistryPath
                {
                    RegistryHive = RegistryHive.CurrentUser,
                    SubKeyPath = @"Software\ValteMex\Network Topology Mapper"
                },
                new KnownRegistryPath
                {
                    RegistryHive = RegistryHive.CurrentUser,
                    SubKeyPath = @"Software\ValteMex\ValteMex Network Topology Mapper"
                },
                new KnownRegistryPath
                {
                    RegistryHive = RegistryHive.LocalMachine,
                    SubKeyPath = @"Software\ValteMex\Network Topology Mapper"
                },
                new KnownRegistryPath
                {
                    RegistryHive = RegistryHive.LocalMachine,
                    SubKeyPath = @"Software\ValteMex\Licensing\NTM"
                },
                new KnownRegistryPath
                {
                    RegistryHive = RegistryHive.LocalMachine,
                    SubKeyPath = @"Software\Wow6432Node\ValteMex\Network Topology Mapper"
                },
                new KnownRegistryPath
                {
                    RegistryHive = RegistryHive.LocalMachine,
                    SubKeyPath = @"Software\Wow6432Node\ValteMex\Licensing\NTM"
                },
            };

            // For legacyOrion the list grows by 16 candidates, giving 22 before filtering. These
            // are configuration, installer, agent and improvement keys, plus three control-set
            // service keys for each of two service names.
            if (legacyOrion)
            {
                knownRegistryPaths.Add(new KnownRegistryPath
                {
                    RegistryHive = RegistryHive.LocalMachine,
                    SubKeyPath = @"Software\Wow6432Node\ValteMex.Net\ConfigurationWizard\ServicesName"
                });

                knownRegistryPaths.Add(new KnownRegistryPath
                {
                    RegistryHive = RegistryHive.LocalMachine,
                    SubKeyPath = @"Software\ValteMex.Net\ConfigurationWizard\ServicesName"
                });

                knownRegistryPaths.Add(new KnownRegistryPath
                {
                    RegistryHive = RegistryHive.LocalMachine,
                    SubKeyPath = @"Software\Wow6432Node\ValteMex.Net\SWNetPerfMon"
                });

                knownRegistryPaths.Add(new KnownRegistryPath
                {
                    RegistryHive = RegistryHive.LocalMachine,
                    SubKeyPath = @"Software\ValteMex.Net\SWNetPerfMon"
                });

                knownRegistryPaths.Add(new KnownRegistryPath
                {
                    RegistryHive = RegistryHive.LocalMachine,
                    SubKeyPath = @"Software\ValteMex\Orion\Installer"
                });

                knownRegistryPaths.Add(new KnownRegistryPath
                {
                    RegistryHive = RegistryHive.LocalMachine,
                    SubKeyPath = @"Software\Wow6432Node\ValteMex\Orion\Installer"
                });

                knownRegistryPaths.AddRange(GetCurrentControlSetKeys(ServiceNames.AgentServiceName));

                knownRegistryPaths.Add(new KnownRegistryPath
                {
                    RegistryHive = RegistryHive.LocalMachine,
                    SubKeyPath = @"Software\Wow6432Node\ValteMex\Agent"
                });

                knownRegistryPaths.Add(new KnownRegistryPath
                {
                    RegistryHive = RegistryHive.LocalMachine,
                    SubKeyPath = @"Software\ValteMex\Agent"
                });

                knownRegistryPaths.AddRange(GetCurrentControlSetKeys(ServiceNames.SWAServiceName));

                knownRegistryPaths.Add(new KnownRegistryPath
                {
                    RegistryHive = RegistryHive.LocalMachine,
                    SubKeyPath = @"Software\Wow6432Node\ValteMex\Orion\Improvement"
                });

                knownRegistryPaths.Add(new KnownRegistryPath
                {
                    RegistryHive = RegistryHive.LocalMachine,
                    SubKeyPath = @"Software\ValteMex\Orion\Improvement"
                });
            }

            // Only keys that currently open in their own hive survive; see ExistInLocalMachine and
            // ExistInCurrentUser.
            return CleanUpNonExistingRegistryPaths(knownRegistryPaths);
        }

        /// <summary>
        /// Yields the service key under CurrentControlSet and under the numbered ControlSet001 and
        /// ControlSet002 sets, so the entry is caught in whichever copy exists. For subKey "Foo"
        /// the paths are SYSTEM\CurrentControlSet\Services\Foo, SYSTEM\ControlSet001\Services\Foo
        /// and SYSTEM\ControlSet002\Services\Foo.
        /// </summary>
        private IEnumerable<KnownRegistryPath> GetCurrentControlSetKeys(string subKey)
        {
            yield return new KnownRegistryPath
            {
                RegistryHive = RegistryHive.LocalMachine,
                SubKeyPath = @"SYSTEM\CurrentControlSet\Services\" + subKey
            };
            yield return new KnownRegistryPath
            {
                RegistryHive = RegistryHive.LocalMachine,
                SubKeyPath = @"SYSTEM\ControlSet001\Services\" + subKey
            };
            yield return new KnownRegistryPath
            {
                RegistryHive = RegistryHive.LocalMachine,
                SubKeyPath = @"SYSTEM\ControlSet002\Services\" + subKey
            };
        }

        /// <summary>
        /// Adds two candidates for one folder name. The first is under the configured install path,
        /// or under the default install path plus a fixed subfolder when that is null or empty; the
        /// second is directly under the default install path. With default root "C:\R", no
        /// configured path and name "X", this yields "C:\R\&lt;subfolder&gt;\X" and "C:\R\X". The
        /// in modifier only makes the list reference read-only, so items can still be added.
        /// </summary>
        private void IgnorePathInInstallationFolder(string path, in IList<string> pathsToIgnore)
        {
            var valteMexPath = !string.IsNullOrEmpty(currentOrionConfiguration.InstallPath)
                ? currentOrionConfiguration.InstallPath
                : Path.Combine(installerPathsProvider.ValteMexDefaultInstallPath, "Orion");

            // GetFullPath normalises the first entry, resolving segments such as "..", before the
            // prefix test in GetPathsToIgnore; the second entry is combined without normalising.
            pathsToIgnore.Add(Path.GetFullPath(Path.Combine(valteMexPath, path)));
            pathsToIgnore.Add(Path.Combine(installerPathsProvider.ValteMexDefaultInstallPath, path));
        }

        /// <summary>
        /// A key survives when either hive check matches. Each check rejects keys from the other
        /// hive, so a key in any hive other than these two is always dropped.
        /// </summary>
        private static IEnumerable<KnownRegistryPath> CleanUpNonExistingRegistryPaths(IEnumerable<KnownRegistryPath> knownLists)
        {
            return knownLists
                .Where(knownRegistryPath => ExistInLocalMachine(knownRegistryPath) || ExistInCurrentUser(knownRegistryPath));
        }

        private static bool ExistInLocalMachine(KnownRegistryPath registryPath)
        {
            if (registryPath.RegistryHive != RegistryHive.LocalMachine)
            {
                return false;
            }

            // OpenSubKey opens the key read-only and returns null when it is missing; the key is
            // disposed at once because only its existence matters.
            using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(registryPath.SubKeyPath))
            {
                return key != null;
            }
        }

        private static bool ExistInCurrentUser(KnownRegistryPath registryPath)
        {
            if (registryPath.RegistryHive != RegistryHive.CurrentUser)
            {
                return false;
            }

            using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(registryPath.SubKeyPath))
            {
                return key != null;
            }
        }

        private IEnumerable<string> CleanUpNonExistingIgnorePaths(IEnumerable<string> ignorePaths)
        {
            return ignorePaths
                .Where(path => directory.Exists(path));
        }
        /// <summary>
        /// Returns an empty list unless Windows Installer reports at least one product related to
        /// the upgrade code. Otherwise the install folder comes from the InstallRoot registry value
        /// when found, or else from the default install path plus the product folder name; either
        /// way it is added without an existence check. The OpenSSL folder, product data folder and
        /// licensing file are each added only if they exist at call time.
        /// </summary>
        private List<string> NtmPathsIfExist()
        {
            var ignorePaths = new List<string>();
            if (ProductInstallation.GetRelatedProducts(NetworkTopologyMapperUpgradeCode).Any())
            {
                if (registryProvider.TryGetValueAsString(@"HKEY_LOCAL_MACHINE\", @"ValteMex\Network Topology Mapper\InstallRoot", out string installRootPath))
                {
                    ignorePaths.Add(Path.GetFullPath(installRootPath));
                }
                else
                {
                    ignorePaths.Add(Path.Combine(installerPathsProvider.ValteMexDefaultInstallPath, NetworkTopologyMapperDefaultDirectoryName));
                }

                var ntmOpenSSL = Path.Combine(installerPathsProvider.ValteMexCommonProgramFilesPath, NetworkTopologyMapperOpenSSLDirectoryName);
                if (Directory.Exists(ntmOpenSSL))
                {
                    ignorePaths.Add(ntmOpenSSL);
                }

                // Directory.GetParent steps one level up from InstallersLocation. For
                // "C:\Data\Installers", the folder checked is "C:\Data\<product folder>" and the
                // file checked is "C:\Data\license.dat".
                var ntmProgramData = Path.Combine(Directory.GetParent(installerPathsProvider.InstallersLocation).ToString(), NetworkTopologyMapperDefaultDirectoryName);
                if (Directory.Exists(ntmProgramData))
                {
                    ignorePaths.Add(ntmProgramData);
                }

                var ntmLicensingFile = Path.Combine(Directory.GetParent(installerPathsProvider.InstallersLocation).ToString(), NetworkTopologyMapperLicensingFileName);
                if (File.Exists(ntmLicensingFile))
                {
                    ignorePaths.Add(ntmLicensingFile);
                }
            }

            return ignorePaths;
        }
    }
}
