/*
 * Produces a CSV of installed ValteMex products and their patches for the diagnostics archive. Run
 * reads the Windows Installer product registrations stored for the LocalSystem SID S-1-5-18 under
 * the 64-bit HKLM view, keeps products whose Publisher mentions ValteMex and writes them to a
 * temporary file. It then adds that file to the zip under the OutputFile name and deletes it.
 * Registry gaps are logged and yield fewer rows or none, and any exception in Run is logged and
 * leaves the archive without the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using ValteMex.DepInjectedClassWalker;
using ValteMex.DepInjectedClassWalker.Interfaces;
using ValteMex.DepInjectedClassWalker.IoC;
using ValteMex.Diags.Extensions.Common;

namespace ValteMex.Diagnostics.Tasks.Extension
{
    public class InstallInfoTask : Task
    {
        /// <summary>
        /// Registers the task under the installinfo key for machine-definitions files.
        /// </summary>
        public class TaskMetadata : TaskMetadata<InstallInfoTask>
        {
            public TaskMetadata(IPluginProvider pluginProvider)
                : base(pluginProvider)
            {
            }
            public override IEnumerable<TaskServiceKey> PluginKeys
            {
                get
                {
                    return new[]
                    {
                        new TaskServiceKey(FileExtensionSettings.MachineDefinitionsExtension, "installinfo")
                    };
                }
            }
        }

        private static readonly ILogger log = Installer.GetLogger<InstallInfoTask>();
        /// <summary>
        /// Name the CSV gets inside the archive, read from the OutputFile attribute.
        /// </summary>
        private readonly string _outputFile;

        public InstallInfoTask(XmlNode node)
            : base(node)
        {
            _outputFile = GetAttribute(node, "OutputFile", false);            
        }

        public override void Run(IZipArchive zipStream, IDictionary<string, string> dupWatcher, IDictionary<string, object> runtimeParams)
        {
            // Declared outside try so finally can delete the temp file when the write fails.
            // TryDeleteFile accepts the null left here when GetTempFileName itself throws.
            string outputTextFile = null;
            try
            {
                outputTextFile = Path.GetTempFileName();

                WriteProductsToFile(outputTextFile, GetInstalledProducts());

                zipStream.AddFile(outputTextFile, _outputFile);
            }
            catch (Exception ex)
            {
                log.LogError($"Failed to query installed products from the system registry. Error: {ex}");
            }
            finally
            {
                TryDeleteFile(outputTextFile);
            }
        }

        /// <summary>
        /// Writes a Product,Patch header, then one row per patch, or a row with an empty Patch
        /// column for a product without patches. A product with patches P1 and P2 gives "Name,P1"
        /// and "Name,P2".
        /// </summary>
        private static void WriteProductsToFile(string tempFileName, List<InstalledProductInfo> products)
        {
            // GetTempFileName has already created the file empty, so OpenOrCreate opens it and
            // writing starts at its beginning.
            using (StreamWriter writer = new StreamWriter(File.Open(tempFileName, FileMode.OpenOrCreate), Encoding.UTF8))
            {
                writer.WriteLine("Product,Patch");
                foreach (InstalledProductInfo product in products)
                {
                    if (product.Patches.Any())
                    {
                        foreach (PatchInfo patch in product.Patches)
                        {
                            writer.WriteLine("{0},{1}", product.DisplayName, patch.DisplayName);
                        }
                    }
                    else
                    {
                        writer.WriteLine("{0},", product.DisplayName);
                    }
                }
                writer.Flush();
            }
        }

        /// <summary>
        /// Failures are only logged as warnings, so cleanup does not add an exception to Run.
        /// </summary>
        private static void TryDeleteFile(string fileName)
        {
            try
            {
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
        /// Returns an empty list when the Products key is missing or has no subkeys, and logs an
        /// error in both cases.
        /// </summary>
        private static List<InstalledProductInfo> GetInstalledProducts()
        {
            List<InstalledProductInfo> installedProducts = new List<InstalledProductInfo>();
            // Registry64 selects the 64-bit view of the registry even when the process runs as
            // 32-bit.
            using (RegistryKey installerProducts = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Products"))
            {
                if (installerProducts != null)
                {
                    int numberOfInstalledProducts = installerProducts.SubKeyCount;
                    if (numberOfInstalledProducts <= 0)
                    {
                        log.LogError(@"No products found under installer products registry key 'SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Products'");
                        return installedProducts;
                    }
                    foreach (string subkeyName in installerProducts.GetSubKeyNames())
                    {
                        using (RegistryKey productKey = installerProducts.OpenSubKey(subkeyName))
                        {
                            InstalledProductInfo productInfo = GetProductInfo(productKey);
                            // Products without InstallProperties come back null and are skipped,
                            // as are products from other publishers.
                            if (productInfo == null ||
                                !productInfo.IsValteMex)
                            {
                                continue;
                            }
                            productInfo.Patches.AddRange(GetPatches(productKey));
                            installedProducts.Add(productInfo);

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
        /// Builds a product from InstallProperties and appends the version in parentheses when one
        /// is present, so DisplayName App with DisplayVersion 2.1 gives "App (2.1)". Returns null
        /// when the key or its InstallProperties subkey is missing.
        /// </summary>
        private static InstalledProductInfo GetProductInfo(RegistryKey productKey)
        {
            InstalledProductInfo productInfo = null;
            if (productKey != null)
            {
                using (RegistryKey installProperties = productKey.OpenSubKey("InstallProperties"))
                {
                    if (installProperties != null)
                    {
                        string version = installProperties.GetValue("DisplayVersion") as string;
                        string displayName = installProperties.GetValue("DisplayName") as string;
                        string name = string.IsNullOrEmpty(version) ? displayName : $"{displayName} ({version})";
                        productInfo = new InstalledProductInfo(installProperties.GetValue("Publisher") as string, name);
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
        /// Each subkey of Patches is one patch, named by its DisplayName value or by the subkey
        /// name when that value is missing. A product without a Patches key gets an empty list.
        /// </summary>
        private static IEnumerable<PatchInfo> GetPatches(RegistryKey productKey)
        {
            List<PatchInfo> patches = new List<PatchInfo>();
            using (RegistryKey patchesKey = productKey.OpenSubKey("Patches"))
            {
                if (patchesKey != null)
                {
                    foreach (string subkeyName in patchesKey.GetSubKeyNames())
                    {
                        using (RegistryKey subkey = patchesKey.OpenSubKey(subkeyName))
                        {
                            if (subkey != null)
                            {
                                string displayName = (subkey.GetValue("DisplayName") as string) ?? subkeyName;
                                patches.Add(new PatchInfo(displayName));
                            }
                        }
                    }
                }
            }
            return patches;
        }

        private class InstalledProductInfo
        {
            public InstalledProductInfo(string publisher, string displayName)
            {
                // Null registry values become empty strings, so IsValteMex and the CSV writer
                // never see null.
                DisplayName = displayName ?? string.Empty;
                Publisher = publisher ?? string.Empty;
                Patches = new List<PatchInfo>();
            }

            /// <summary>
            /// Contains compares case-sensitively and matches ValteMex anywhere in the publisher
            /// text.
            /// </summary>
            public bool IsValteMex => Publisher == "ValteMex, Inc." || Publisher.Contains("ValteMex");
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
