/*
 * Resolves assemblies the runtime fails to find, but only for requests that come from an assembly
 * located in the plugins folder. AssemblyResolutionFailed has the signature of an
 * AppDomain.AssemblyResolve handler. For a matching request it first reuses an already loaded
 * assembly with the same simple name, whatever its version, and otherwise loads <name>.dll from
 * the plugins folder. Returning null hands the request back to the runtime.
 */
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ValteMex.Pluggability.IoC;

namespace ValteMex.Pluggability
{
    internal class AssemblyResolver
    {
        /// <summary>
        /// Resolved once, at type initialization, through Installer, so Installer.Install must have
        /// set up a container before this class is first touched, or Log is null.
        /// </summary>
        private static readonly ILogger Log = Installer.GetLogger<AssemblyResolver>();
        private readonly string pathToPlugins;

        public AssemblyResolver(string pathToPlugins)
        {
            if (String.IsNullOrEmpty(pathToPlugins)) throw new ArgumentNullException(nameof(pathToPlugins));
            this.pathToPlugins = pathToPlugins;
        }

        public virtual Assembly AssemblyResolutionFailed(object sender, ResolveEventArgs args)
        {
            if (args.RequestingAssembly == null) return null;
            var requestingAssemblyPath = Path.GetDirectoryName(args.RequestingAssembly.Location);
            Log.LogInformation("Assembly " + args.Name + " failed to load.  Attempting assembly resolution. pathToPlugins = " + pathToPlugins + " pathOfRequestingAssembly = " + requestingAssemblyPath);
            // Appends a backslash to the directory name only when pathToPlugins ends with one,
            // because GetDirectoryName drops the trailing separator: pathToPlugins "C:\Plugins\"
            // and a requester in C:\Plugins both compare as "C:\Plugins\".
            var slash = pathToPlugins.Last() == '\\' ? @"\" : String.Empty;
            if (String.Compare(pathToPlugins, requestingAssemblyPath + slash, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                var assemblyName = new AssemblyName(args.Name);
                // Version, culture and public key token of the requested name are never compared;
                // both lookups use only the simple name.
                return ResolveAssemblyFromLoadedAssemblies(assemblyName) ?? LoadAssemblyWithoutVersion(assemblyName);
            }
            // can't match the resolve request: let the normal CLR resolution process run.
            return null;
        }

        private Assembly LoadAssemblyWithoutVersion(AssemblyName assemblyName)
        {
            var assemblyPath = Path.Combine(pathToPlugins, assemblyName.Name + ".dll");
            Log.LogInformation("Attempting to load the assembly " + assemblyPath + " in the plugins folder.");
            if (File.Exists(assemblyPath))
            {
                Log.LogInformation("Assembly file found at " + assemblyPath + ".  Attempt to load now.");
                return Assembly.LoadFrom(assemblyPath);
            }
            Log.LogInformation("Assembly file not found at " + assemblyPath + ".");
            return null;
        }

        private static Assembly ResolveAssemblyFromLoadedAssemblies(AssemblyName assemblyName)
        {
            var assemblySimpleName = assemblyName.Name;
            Log.LogInformation("Looking for " + assemblySimpleName + " in the loaded assemblies of this process.");
            var assemblyAlreadyLoaded = AppDomain.CurrentDomain.GetAssemblies()
                .FirstOrDefault(assembly => String.Compare(assembly.GetName().Name, assemblySimpleName, StringComparison.InvariantCultureIgnoreCase) == 0);
            if (assemblyAlreadyLoaded != null)
            {
                Log.LogInformation(assemblySimpleName + " is loaded in this process and using that assembly for resolution.");
                return assemblyAlreadyLoaded;
            }
            Log.LogInformation(assemblySimpleName + " is not loaded in this process.");
            return null;
        }

    }
}
