using System;
using System.IO;
using System.Reflection;

namespace ValteMex.Diagnostics.Contract
{
    /// <summary>
    /// Resolves assemblies the current domain cannot find by loading the file of the same simple
    /// name from the engine directory.
    /// </summary>
    [Serializable]
    internal class AssemblyResolver
    {
        private readonly string enginePath;
        private readonly IDiagnosticLog log;
        private string tempPath;

        public AssemblyResolver(string enginePath, IDiagnosticLog log)
        {
            this.enginePath = enginePath;
            this.log = log;
        }

        /// <summary>
        /// Created lazily on first use and then reused, so each resolver gets one random folder
        /// under the system temp path.
        /// </summary>
        private string TempPath
        {
            get
            {
                if (string.IsNullOrEmpty(tempPath))
                {
                    tempPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                    Directory.CreateDirectory(tempPath);
                    log.DebugFormat("CreateTemp: {0}", tempPath);
                }
                return tempPath;
            }
        }

        public void RegisterResolver()
        {
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
        }

        public void UnregisterResolver()
        {
            AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
        }

        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly assembly = null;
            try
            {
                // Returning null from this handler lets the runtime continue its normal lookup.
                assembly = Assembly.LoadFrom(GetAssemblyFilePath(args));
            }
            // if assembly file doesn't exist, manager will try to resolve it from GAC
            catch (FileNotFoundException) { }
            // if assembly file is not .NET assembly, manager will try to resolve it from GAC
            catch (FileLoadException) { }
            return assembly;
        }

        private string GetAssemblyFilePath(ResolveEventArgs args)
        {
            var assemblyName = new AssemblyName(args.Name).Name;
            var assemblyRealPath = Path.Combine(enginePath, assemblyName + ".dll");
            var assemblyPath = assemblyRealPath;

            // if ShadowCopyFiles doesn't work, usa a different approach, which will copy file to temporary directory and use it
            // if we don't do this, getting DLLs from asset server won't work (DLLs will be locked and won't be deletable)
            if (!AppDomain.CurrentDomain.ShadowCopyFiles)
            {
                if (args.RequestingAssembly != null)
                {
                    log.DebugFormat("GetAssemblyFilePath: request from {0} {1}", args.RequestingAssembly.FullName, args.RequestingAssembly.ImageRuntimeVersion);
                }

                // A copy already in the temp folder is reused as it is, so the first copy wins for
                // the lifetime of this resolver.
                assemblyPath = Path.Combine(TempPath, assemblyName + ".dll");
                // If the engine file is missing, the temp path is still returned and LoadFrom
                // fails with FileNotFoundException, which is caught above.
                if (!File.Exists(assemblyPath) && File.Exists(assemblyRealPath))
                {
                    log.DebugFormat("AppDomain.CurrentDomain.ShadowCopyFiles is turned off, manually \"shadow copying\" {0} to {1}", assemblyRealPath, assemblyPath);
                    File.Copy(assemblyRealPath, assemblyPath);
                }
            }
            return assemblyPath;
        }
    }
}
