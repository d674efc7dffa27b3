/*
 * Turns an object into a dictionary from property name to value using reflection. A null object
 * throws ArgumentNullException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.Core.Common.Extensions
{
    public static class ObjectExtensions
    {
        public static Dictionary<string, object> ToDictionary<T>(this T entity) where T : class
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            // Uses the runtime type, not T, so a derived object passed as its base type still
            // yields the derived class's public instance properties.
            return entity
                .GetType()
                .GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public)
                .ToDictionary(property => property.Name, property => property.GetValue(entity, null));
        }
    }
}
