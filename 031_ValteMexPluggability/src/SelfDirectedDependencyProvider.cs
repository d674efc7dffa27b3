/*
 * Supplies dependency children for plugin types from their DependsOn attributes, so
 * DirectedAcyclicGraph places each type after the types it names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ValteMex.Pluggability.Contract;

namespace ValteMex.Pluggability
{
    public class SelfDirectedDependencyProvider<TPluginInterface> : DependencyProvider<Type> where TPluginInterface: class
    {
        protected override IEnumerable<Type> FindChildren(Type type) {
            // A class's own DependsOn attributes replace those of its base classes; it inherits them only when it has none.
            var owner = type;
            while (owner.BaseType != null && !owner.IsDefined(typeof(DependsOnAttribute), false)) owner = owner.BaseType;
            // Example: if C has no DependsOn but its base B declares DependsOn(typeof(A)), C's
            // only child is A. With no attribute anywhere up the chain, the walk stops at a type
            // with no base type, and System.Object yields nothing.
            var attributes = owner.GetCustomAttributes(typeof(DependsOnAttribute), false).Select(obj => obj as DependsOnAttribute);
            foreach (var attr in attributes)
            {
                // This iterator runs lazily, so the exception surfaces while GetDependencies
                // enumerates children; the message names the original type, not the ancestor
                // carrying the attribute.
                if (!typeof(TPluginInterface).IsAssignableFrom(attr.Type))
                {
                    throw new ArgumentOutOfRangeException(nameof(type),
                        $"The DependsOnAttribute attribute specifies the type {attr.Type.FullName} on the class {type.FullName}, " +
                        $"but that type doesn't inherit from {typeof(TPluginInterface).FullName}.");
                }

                yield return attr.Type;
            }
        }
    }
}
