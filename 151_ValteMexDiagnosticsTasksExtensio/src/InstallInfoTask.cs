/*
 * Writes a CSV of installed ValteMex products and their patches, read from Windows Installer data
 * in the registry, and adds it to the diagnostics archive. In Run, GetInstalledProducts walks each
 * product subkey, GetProductInfo reads its InstallProperties, and GetPatches reads its Patches
 * subkeys. WriteProductsToFile then renders the list into a temp file, which is archived under
 * OutputFile and deleted afterwards. When the registry key is missing or empty, the archive still
 * gets a file with only the header row; a registry exception adds nothing and is logged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using ValteMex.Diags.Extensions.Common;

namespace ValteMex.Diagnostics.Tasks.Extension
{
    public class InstallInfoTask : Task
    {
		private static readonly ILogger log = ValteMex.Pluggability.IoC.Installer.GetLogger<InstallInfoTask>();
        private readonly string _outputFile;

        public InstallInfoTask(XmlNode node) : base(node)
        {
            _outputFile = GetAttribute(node, "OutputFile", false);
        }

        public override void Run(IZipArchive zipStream, IDictionary<string, string> dupWatcher, IDictionary<string, object> runtimeParams)
        {
            // Starts null so the cleanup in finally can tell whether a temp file was ever created.
            string tempFileName = null;

            try
            {
                tempFileName = Path.GetTempFileName();

                // If reading the registry throws, nothing is added to the archive, and the finally
                // still deletes the temp file created just above.
                WriteProductsToFile(tempFileName, GetInstalledProducts());
                zipStream.AddFile(tempFileName, _outputFile);
            }
            catch (Exception ex)
            {
                log.LogError($"Failed to query installed products from the system registry. Error: {ex}");
            }
            finally
            {
                // Runs on success and failure alike, so a failed run also removes its temp file; a
                // failed delete only produces a warning.
                TryDeleteFile(tempFileName);
            }
        }

        /// <summary>
        /// Writes one row per patch, or a single row with an empty Patch column for a product
        /// without patches. A product "Agent (2.1)" with patches KB1 and KB2 gives "Agent
        /// (2.1),KB1" and "Agent (2.1),KB2"; with none it gives "Agent (2.1),". Values are written
        /// unquoted.
        /// </summary>
        private static void WriteProductsToFile(string tempFileName, List<InstalledProductInfo> products)
        {
            // The temp file already exists and is empty, so OpenOrCreate writes from its start.
            using (var file = new StreamWriter(File.Open(tempFileName, FileMode.OpenOrCreate), Encoding.UTF8))
            {
                file.WriteLine("Product,Patch");
                foreach (var product in products)
                {
                    if (product.Patches.Any())
                    {
                        foreach (var patch in product.Patches)
                        {
                            file.WriteLine("{0},{1}", product.DisplayName, patch.DisplayName);
                        }
                    }
                    else
                    {
                        file.WriteLine("{0},", product.DisplayName);
                    }
                }

                file.Flush();
            }
        }

        private static void TryDeleteFile(string fileName)
        {
            try
            {
                // Covers the case where GetTempFileName itself threw and the name is still null.
                if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
            }
            catch (Exception ex)
            {
                log.LogWarning($"Failed to delete temp file. Error: {ex}");
            }
        }

        /// <summary>
        /// Reads the 64-bit registry view whatever the host process bitness, under the installer
        /// data kept for the S-1-5-18 (LocalSystem) account, where each subkey is one product. Only
        /// products whose publisher passes IsValteMex are returned, each with its patches attached.
        /// </summary>
        private static List<InstalledProductInfo> GetInstalledProducts()
        {
            var installedProducts = new List<InstalledProductInfo>();

            using (
                var productsKey =
                    RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)
                               .OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Products"))
            {
                if (productsKey != null)
                {
                    // An empty key is logged as an error and yields an empty list, which still
                    // produces a header-only CSV.
                    if (productsKey.SubKeyCount <= 0)
                    {
                        log.LogError(@"No products found under installer products registry key 'SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Products'");
                        return installedProducts;
                    }

                    foreach (var productGuid in productsKey.GetSubKeyNames())
                    {
                        using (var productKeys = productsKey.OpenSubKey(productGuid))
                        {
                            var product = GetProductInfo(productKeys);
                            // A product without an InstallProperties subkey comes back null and is
                            // skipped, as are products from other publishers.
                            if (product == null || !product.IsValteMex) continue;

                            product.Patches.AddRange(GetPatches(productKeys));
                            installedProducts.Add(product);
                        }
                    }
                }
                else
                {
                    log.LogError(@"Unable to open installer products registry key 'SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Products'");
                }
            }

            return installedProducts;
        }

        /// <summary>
        /// Returns null when the InstallProperties subkey is missing. The version is appended in
        /// parentheses when present: DisplayName "Agent" with DisplayVersion "2.1" gives "Agent
        /// (2.1)". Missing name or publisher values become empty strings in the constructor.
        /// </summary>
        private static InstalledProductInfo GetProductInfo(RegistryKey productKey)
        {
            InstalledProductInfo productInfo = null;

            if (productKey != null)
            {
                using (var installProperies = productKey.OpenSubKey("InstallProperties"))
                {
                    if (installProperies != null)
                    {
                        var version = installProperies.GetValue("DisplayVersion") as string;
                        var displayName = installProperies.GetValue("DisplayName") as string;

                        var fullDisplayName = !string.IsNullOrEmpty(version)
                                                  ? $"{displayName} ({version})"
                                                  : displayName;

                        productInfo = new InstalledProductInfo
                                          (
                                              installProperies.GetValue("Publisher") as string,
                                              fullDisplayName
                                          );
                    }
                }
            }
            else
            {
                log.LogWarning($"Unable to open registry key '{productKey}'");
            }

            return productInfo;
        }

        /// <summary>
        /// Each subkey of Patches is one patch. Its DisplayName value is used, falling back to the
        /// subkey name when the value is absent or not a string. A product with no Patches key gets
        /// an empty list.
        /// </summary>
        private static IEnumerable<PatchInfo> GetPatches(RegistryKey productKey)
        {
            var patches = new List<PatchInfo>();

            using (var patchKey = productKey.OpenSubKey("Patches"))
            {
                if (patchKey != null)
                {
                    foreach (var kbName in patchKey.GetSubKeyNames())
                    {
                        using (var kb = patchKey.OpenSubKey(kbName))
                        {
                            if (kb != null)
                            {
                                var displayName = (kb.GetValue("DisplayName") as string) ?? kbName;
                                patches.Add(new PatchInfo(displayName));
                            }
                        }
                    }
                }
            }

            return patches;
        }

        public class TaskMetadata : TaskMetadata<InstallInfoTask>
        {
            public TaskMetadata(ValteMex.Pluggability.Contract.IPluginProvider pluginProvider) : base(pluginProvider)
            {
            }

            public override IEnumerable<TaskServiceKey> PluginKeys
            {
                get
                {
                    return new[] {
                                     new TaskServiceKey(FileExtensionSettings.MachineDefinitionsExtension, "installinfo")
                                 };
                }
            }
        }

        private class InstalledProductInfo
        {
            public InstalledProductInfo(string publisher, string displayName)
            {
                DisplayName = displayName ?? string.Empty;
                Publisher = publisher ?? string.Empty;
                Patches = new List<PatchInfo>();
            }

            /// <summary>
            /// True for any publisher containing "ValteMex" with exactly that casing; an empty
            /// publisher never matches.
            /// </summary>
            public bool IsValteMex => Publisher == @"ValteMex, Inc." || Publisher.Contains("ValteMex");
            public string DisplayName { get; private set; }
            public string Publisher { get; private set; }
            public List<PatchInfo> Patches { get; private set; }
        }

        private class PatchInfo
        {
            public PatchInfo(string displayName)
            {
                DisplayName = displayName ?? string.Empty;
            }

            public string DisplayName { get; private set; }
        }
    }
}
