/*
 * Builds a DiagnosticsContract that hosts the diagnostics engine in a separate AppDomain. The
 * engine folder comes either from the caller or from an install path read from the 32-bit
 * local-machine registry view. CreateDiagnosticsContract registers an AssemblyResolver on the
 * current domain, creates a shadow-copying domain rooted at the engine folder, and instantiates
 * the entry type from the entry executable there, unwrapping it as a cross-domain proxy. If any
 * step fails, the resolver is unregistered and the domain unloaded before the exception is
 * rethrown. On success both are handed to the contract, which owns them from then on.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace ValteMex.Diagnostics.Contract
{
    public static class ContractFactory
    {
        private const string EntryAssemblyName = "ValteMex.Diags.exe";
        private const string EntryTypeName = "ValteMex.Diagnostics.InternalDiagnosticsContract";

        /// <summary>
        /// Returns null when the registry key is absent, since File.Exists is false for a null
        /// path, or when no executable sits at the recorded path; otherwise the executable's folder
        /// becomes the engine path.
        /// </summary>
        public static DiagnosticsContract Create(IDiagnosticLog log)
        {
            var enginePath = GetInstalledExePath();
            if (!File.Exists(enginePath))
            {
                return null;
            }

            return Create(Path.GetDirectoryName(enginePath), log);
        }

        /// <summary>
        /// Returns null when the folder does not exist. EnginePath is set after construction
        /// because the contract's constructor does not take it.
        /// </summary>
        public static DiagnosticsContract Create(string enginePath, IDiagnosticLog log)
        {
            DiagnosticsContract contract = null;
            if (Directory.Exists(enginePath))
            {
                contract = CreateDiagnosticsContract(enginePath, log);
                contract.EnginePath = enginePath;
            }
            return contract;
        }

        private static string GetInstalledExePath()
        {
            using (var localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            {
                using (var baseKey = localMachine.OpenSubKey(@"SOFTWARE\ValteMex\Orion\Core"))
                {
                    if (baseKey != null)
                    {
                        return Path.Combine(baseKey.GetValue("InstallPath") as string, EntryAssemblyName);
                    }
                }
            }
            return null;
        }

        private static DiagnosticsContract CreateDiagnosticsContract(string enginePath, IDiagnosticLog log)
        {
            AssemblyResolver resolver = null;
            AppDomain domain = null;
            try
            {
                log.DebugFormat("Creating Diagnostics domain for path {0}", enginePath);
                resolver = new AssemblyResolver(enginePath, log);
                resolver.RegisterResolver();

                domain = CreateDomain(enginePath);

                log.Debug("Creating Diagnostics proxy.");
                var path = Path.Combine(enginePath, EntryAssemblyName);
                // CreateInstanceFromAndUnwrap loads the entry assembly inside the new domain; the
                // "as" cast yields null if the returned object does not implement the internal
                // contract interface.
                var proxy = domain.CreateInstanceFromAndUnwrap(path, EntryTypeName) as IInternalDiagnosticsContract;
                log.Debug("Diagnostics proxy created.");

                return new DiagnosticsContract(proxy, domain, resolver, log);
            }
            catch (Exception e)
            {
                log.Debug("Creating Diagnostics domain failed. Exception: " + e);
                // Unregistering here keeps the resolver from serving later assembly lookups in the
                // current domain for an engine no contract uses.
                resolver?.UnregisterResolver();

                if (domain != null)
                {
                    AppDomain.Unload(domain);
                }

                throw;
            }
        }

        private static AppDomain CreateDomain(string enginePath)
        {
            // Shadow copying makes the new domain load copies of the engine assemblies, so the
            // files in the engine folder are not locked while the domain runs.
            var setup = new AppDomainSetup
            {
                ApplicationBase = enginePath,
                ShadowCopyFiles = "true"
            };

            var configPath = Path.Combine(enginePath, "ValteMex.Diags.exe.config");
            if (File.Exists(configPath))
            {
                setup.ConfigurationFile = configPath;
            }

            return AppDomain.CreateDomain("domain-Diagnostics", null, setup);
        }
    }
}
