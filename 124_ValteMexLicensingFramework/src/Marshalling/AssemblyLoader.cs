using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;
using ValteMex.Logging;

namespace ValteMex.Licensing.Framework.Marshalling
{
    /// <summary>
    /// Loads the OrionLicensing assembly. Also provides the crawl services for finding the assembly's directories
    /// </summary>
    internal class AssemblyLoader
    {
        private static readonly Log log = new Log();

        private const string OrionLicensingDll = "ValteMex.Orion.Licensing.dll";

        /// <summary>
        /// Orion Assembly
        /// </summary>
        public Assembly Orion { get; }

        /// <summary>
        /// Constructor that requires the already loaded Orion Licensing assembly
        /// </summary>
        /// <param name="orionAssembly"></param>
        public AssemblyLoader(Assembly orionAssembly)
        {
            if (orionAssembly == null) throw new ArgumentNullException(nameof(orionAssembly));
            Orion = orionAssembly;
        }

        /// <summary>
        /// Static factory for the constructor.
        /// Tries to find the assembly, and throws if not found.
        /// </summary>
        /// <exception cref="ValteMexLicensingException"></exception>
        public static AssemblyLoader Create()
        {
            // Returns null when no candidate folder holds the library.
            var assemblyLocation = FindAssemblyLocation();

            if (string.IsNullOrWhiteSpace(assemblyLocation))
            {
                //could not find the dll, time to bail!
                var ex = new ValteMexLicensingException($"Could not locate {OrionLicensingDll}.");
                log.ErrorFormat("Could not initialize License Shim.\r\n{0}", ex);
                throw ex;
            }

            // Loads the library from the first folder that contains it, in the order built by
            // FindAssemblyLocation.
            return new AssemblyLoader(LoadAssembly(Path.Combine(assemblyLocation, OrionLicensingDll)));
        }

        /// <summary>
        /// Loads the OrionLicensing assembly
        /// </summary>
        /// <param name="assemblyFile"></param>
        /// <exception cref="ValteMexLicensingException"></exception>
        /// <returns></returns>
        private static Assembly LoadAssembly(string assemblyFile)
        {
            try
            {
                // LoadFrom loads into the load-from context, so the library's dependencies are
                // resolved next to it.
                return Assembly.LoadFrom(assemblyFile);
            }
            catch (Exception ex)
            {
                // Any load failure, such as a bad image or denied access, is wrapped so callers
                // only need to catch ValteMexLicensingException.
                var exception = new ValteMexLicensingException($"Unable to load '{assemblyFile}'.", ex);

                log.ErrorFormat("Could not initialize License Shim.\r\n{0}", exception);

                throw exception;
            }
        }

        /// <summary>
        /// Try to find the Orion product installation directory which should contain the desired assembly. 
        /// </summary>
        /// <returns>Library Folder with the desired assembly.</returns>
        private static string FindAssemblyLocation()
        {
            var dllPaths = new List<string>();

            // Local folders are added before the registry folders, so a copy next to the
            // application takes precedence over the installed one.
            AddLocalFolders(dllPaths);
            AddMachineFolder(dllPaths);

            return dllPaths
                .Where(folder => !string.IsNullOrWhiteSpace(folder))
                .Select(folder => folder.TrimEnd(Path.DirectorySeparatorChar))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .FirstOrDefault(folder =>
                {
                    var path = Path.Combine(folder, OrionLicensingDll);
                    var fileExists = File.Exists(path);

                    log.TraceFormat("Checking existence of implementation assembly: '{0}' - Exists: {1}.", path, fileExists);

                    return fileExists;
                });
        }

        /// <summary>
        /// Get Orion product installation path.
        /// i.e. path where the Orion product is installed.
        /// </summary>
        /// <returns>installation path</returns>
        internal static string GetOrionInstallPath()
        {
            // Opens the 64-bit view explicitly, so a 32-bit process also reads the native key and
            // not the redirected one.
            using (var mainKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                var key = "SOFTWARE\\ValteMex\\Orion\\Core";

                using (RegistryKey coreKey = mainKey.OpenSubKey(key))
                {
                    if (coreKey == null)
                        return null;

                    // A missing value falls back to empty, and ToString covers values that are not
                    // strings.
                    var val = (coreKey.GetValue("InstallPath", string.Empty) ?? string.Empty).ToString();

                    // Blank paths become null, so AddMachineFolder adds no candidates.
                    if (string.IsNullOrWhiteSpace(val))
                        return null;

                    return val;
                }
            }
        }

        /// <summary>
        /// Adds the different machine folders that may be the installation location
        /// </summary>
        /// <param name="dllPaths"></param>
        private static void AddMachineFolder(ICollection<string> dllPaths)
        {
            //check registry
            var orionPath = GetOrionInstallPath();

            if (orionPath == null)
                return;

            var dllFullPath = Path.Combine(orionPath, "Licensing");

            // Both the install root and its Licensing subfolder are searched, root first.
            dllPaths.Add(orionPath);
            dllPaths.Add(dllFullPath);
        }

        /// <summary>
        /// Adds the different local folders that may contain the implementation dll
        /// </summary>
        /// <param name="dllPaths"></param>
        private static void AddLocalFolders(ICollection<string> dllPaths)
        {
            var currentDomainBaseDirectory = AppDomain.CurrentDomain.BaseDirectory;

            AddLocalPath(currentDomainBaseDirectory, dllPaths);

            // CodeBase is a file URI; LocalPath turns it into a file path, which here is the
            // library file itself, not a folder.
            var executingAssemblyPath = new Uri(Assembly.GetExecutingAssembly().CodeBase);

            // Since this path names a file, its "Licensing" candidate is formed under the file
            // name and simply fails the existence check.
            AddLocalPath(executingAssemblyPath.LocalPath, dllPaths);
        }

        /// <summary>
        /// Adds the given path and its licensing subdirectory to the sequence.
        /// </summary>
        /// <param name="path">Base directory</param>
        /// <param name="dllPaths">Collection to be populated</param>
        private static void AddLocalPath(string path, ICollection<string> dllPaths)
        {
            // DirectoryInfo normalises relative segments and separators through FullName without
            // requiring the path to exist.
            var baseDirectory = new DirectoryInfo(path);
            var sanitizedPath = baseDirectory.FullName;

            dllPaths.Add(sanitizedPath);

            // A folder already named Licensing is not given a Licensing/Licensing candidate.
            if (string.Equals("Licensing", baseDirectory.Name, StringComparison.OrdinalIgnoreCase))
                return;

            var subFolderPath = Path.Combine(sanitizedPath, "Licensing");

            dllPaths.Add(subFolderPath);
        }
    }
}
