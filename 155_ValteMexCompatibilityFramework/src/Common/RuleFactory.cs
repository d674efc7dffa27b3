/*
 * Finds rule implementations by reflection over the assembly that contains this factory and
 * creates each match with its parameterless constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ValteMex.Compatibility.Framework.Interfaces;

namespace ValteMex.Compatibility.Framework.Common
{
    public class RuleFactory : IRuleFactory
    {
        /// <summary>
        /// Lazily yields a new instance of every class assignable to T; the scan reruns on each
        /// enumeration, so enumerating twice creates fresh instances.
        /// </summary>
        public IEnumerable<T> GetRuleInstancesFor<T>()
        {
            var assembly = Assembly.GetExecutingAssembly();
            var types = assembly.GetTypes();
            foreach (Type type in types)
            {
                Type interfaceType = typeof (T);
                if (interfaceType.IsAssignableFrom(type) && type.IsClass)
                {
                    yield return (T) Activator.CreateInstance(type);
                }
            }
        }

        public T GetRuleInstanceFor<T>(string typeName)
        {
            Type interfaceType = typeof (T);
            // The name match ignores case and namespace, and the first match in GetTypes order
            // wins; no match returns default(T).
            Type type = Assembly.GetExecutingAssembly().GetTypes().FirstOrDefault(p => interfaceType.IsAssignableFrom(p) && p.IsClass && p.Name.Equals(typeName, StringComparison.OrdinalIgnoreCase));
            return type == null ? default(T) : (T) Activator.CreateInstance(type);
        }
    }
}
