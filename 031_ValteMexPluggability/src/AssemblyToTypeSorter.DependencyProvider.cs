/*
 * Gives the dependency graph builder an assembly's references, loading each one by name; a
 * reference that fails to load with any exception comes back as null, which GetDependencies skips.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ValteMex.Pluggability
{
    internal class AssemblyDependencyProvider : DependencyProvider<Assembly>
    {
        public AssemblyDependencyProvider(IEqualityComparer<Assembly> comparer = null) : base(comparer) {}

        protected override IEnumerable<Assembly> FindChildren(Assembly assembly)
        {
            return assembly.GetReferencedAssemblies().Select(an => {
                try
                {
                    return Assembly.Load(an);
                }
                catch (Exception)
                {
                    return null;
                }
            });
        }
    }
}
