/*
 * Orders types by the dependencies between their assemblies. The types' distinct assemblies are
 * sorted topologically by an assembly graph, and the types are then emitted grouped by assembly in
 * that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ValteMex.Pluggability.Contract;

namespace ValteMex.Pluggability.DirectedAcyclicGraphs
{
    public class AssemblyDAGraph<TObject> : IDirectedAcyclicGraph<Type> where TObject : class
    {
        private readonly DirectedAcyclicGraph<Assembly> assemblyGraph;
        private readonly IEqualityComparer<Assembly> assemblyComparer;

        public AssemblyDAGraph()
        {
            // Assemblies compare by FullName, so two Assembly objects with the same identity count
            // as one.
            assemblyComparer = new KeyEqualityComparer<Assembly, string>(assembly => assembly.FullName);
            var assemblyDependencyProvider = new AssemblyDependencyProvider(assemblyComparer);
            assemblyGraph = new DirectedAcyclicGraph<Assembly>(assemblyDependencyProvider);
        }

        public IEnumerable<Type> SortTopologically(IEnumerable<Type> typesOfInterest)
        {
            var assembliesOfInterest = typesOfInterest
                .Select(type => type.Assembly)
                .Distinct(assemblyComparer);

            var orderedTypes = new List<Type>();
            foreach (var pluginAssembly in assemblyGraph.SortTopologically(assembliesOfInterest))
            {
                // Types keep their input order within each assembly; typesOfInterest is enumerated
                // once per assembly plus once above, so it should be a re-enumerable collection.
                orderedTypes.AddRange(typesOfInterest.Where(type => assemblyComparer.Equals(type.Assembly, pluginAssembly)));
            }
            return orderedTypes;
        }
    }
}
