using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Common.Utility
{
    public static class ReflectionHelper
    {
        /// <summary>
        /// Will create and instance for each class of the specified type
        /// </summary>
        public static IEnumerable<T> GetInstancesOfType<T>(params object[] constructorArgs)
        {
            // Lazy query, so each enumeration creates new instances. Every matching type needs a
            // public constructor that accepts constructorArgs, or CreateInstance throws during
            // enumeration.
            return from assembly in AppDomain.CurrentDomain.GetAssemblies()
                   from type in GetTypes(assembly)
                   where IsMatch<T>(type)
                   select (T) Activator.CreateInstance(type, constructorArgs);
        }

        // return the types that did load if GetTypes fails
        private static IEnumerable<Type> GetTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // On a partial load, types that failed appear as null entries, so only the loaded
                // ones are kept.
                return e.Types.Where(t => t != null);
            }
        }

        private static bool IsMatch<T>(Type type)
        {
            // Interfaces and abstract classes are excluded. T itself is included when it is a
            // concrete class.
            return type.IsClass && !type.IsAbstract && typeof(T).IsAssignableFrom(type);
        }
    }
}
