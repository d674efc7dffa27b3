/*
 * Lazily lists the included assemblies reachable by reference from a root assembly, loading each
 * referenced assembly by name as the walk goes. Each enumeration of PluginAssemblies starts with a
 * fresh set of already-provided assemblies, compared by full name. GetAssembliesRecursively then
 * walks depth first, yielding an included child before the assemblies found below it and yielding
 * the root last. The include predicate also prunes the walk, so references reachable only through
 * excluded assemblies are never visited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ValteMex.Pluggability.Contract;
using ValteMex.Pluggability.IoC;
using Microsoft.Extensions.Logging;
using System.IO;

namespace ValteMex.Pluggability
{
    public class AssemblySourcedPluginManager : PluginManager
    {
        private readonly Assembly rootAssembly;
        private readonly Func<Assembly, bool> includeAssembly;
        private static readonly ILogger Log = Installer.GetLogger<AssemblySourcedPluginManager>();

        public AssemblySourcedPluginManager(Assembly rootAssembly, Func<Assembly, bool> includeAssembly) : base(Path.GetDirectoryName(rootAssembly.Location))
        {
            this.rootAssembly = rootAssembly ?? throw new ArgumentNullException(nameof(rootAssembly));
            this.includeAssembly = includeAssembly ?? throw new ArgumentNullException(nameof(includeAssembly));
        }

        public override IEnumerable<Assembly> PluginAssemblies
        {
            get
            {
                // Because the set is new per enumeration, each pass over PluginAssemblies repeats
                // the whole walk; keying on FullName treats two Assembly objects with the same
                // identity string as one.
                HashSet<Assembly> providedAssemblies =
                    new HashSet<Assembly>(new KeyEqualityComparer<Assembly, string>(assembly => assembly.FullName));
                return GetAssembliesRecursively(rootAssembly, providedAssemblies);
            }
        }

        private IEnumerable<Assembly> GetAssembliesRecursively(Assembly assembly,
            HashSet<Assembly> providedAssemblies)
        {
            Log.LogInformation($"Loading referenced assemblies of {assembly.FullName}");

            // Load all referenced assemblies into context
            var referencedAssemblies = assembly.GetReferencedAssemblies().Select(an =>
            {
                try
                {
                    return Assembly.Load(an);
                }
                catch (FileNotFoundException)
                {
                    Log.LogWarning($"Referenced assembly {an.FullName} could not be found");
                    return null;
                }
            });

            foreach (var childAssembly in referencedAssemblies)
            {
                if (childAssembly != null)
                {
                    bool includeChildAssembly = includeAssembly(childAssembly);
                    // Marking the child before recursing keeps a reference cycle among non-root
                    // assemblies from being walked again.
                    if (includeChildAssembly && !providedAssemblies.Contains(childAssembly))
                    {
                        providedAssemblies.Add(childAssembly);
                        yield return childAssembly;

                        // Recurse into child assembly
                        var assembliesFromChild = GetAssembliesRecursively(childAssembly, providedAssemblies);
                        foreach (var assemblyFromChild in assembliesFromChild)
                        {
                            yield return assemblyFromChild;
                        }
                    }
                }
            }

            providedAssemblies.Add(assembly);
            bool includeParentAssembly = includeAssembly(assembly);
            // Non-root assemblies are yielded when they are reached as a child, so only the root
            // is yielded here, after everything beneath it.
            if (includeParentAssembly && assembly == rootAssembly)
            {
                yield return assembly;
            }
        }
    }
}
