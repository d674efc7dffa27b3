/*
 * Copies an object's public instance properties into a name-to-value dictionary, and builds a new
 * object back from such a dictionary, both by reflection. A property's first PropertyAttribute
 * decides whether it takes part: navigation properties, navigation collections and ignored
 * properties are skipped in both directions, and read-only ones are skipped only when building the
 * dictionary. Properties without the attribute are copied whenever they are present.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ValteMex.InformationService.Linq.Helpers
{
    /// <summary>
    /// Static class to convert SWIS entities to dictionary 
    /// and back
    /// </summary>
    public static class SwisEntityHelper
    {
        /// <summary>
        /// Converts instance of entity object to dictionary
        /// </summary>
        /// <param name="instance">Instance to convert</param>
        /// <returns>Dictionary with entity instance</returns>
        public static IDictionary<string, object> ConvertEntityToDictionary(object instance)
        {
            IDictionary<string, object> result = new Dictionary<string, object>();
            foreach (PropertyInfo p in instance.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)) 
            {
                // Passing true also searches inherited declarations of the property for the
                // attribute.
                var attrs = p.GetCustomAttributes(typeof(PropertyAttribute), true);
                if (attrs.Any())
                {
                    PropertyAttribute tmp = (PropertyAttribute)attrs[0];

                    // ReadOnly is checked only here, so read-only values that come back in a
                    // dictionary are still written by ConvertDictionaryToEntity.
                    if (!tmp.NavigationProperty && !tmp.NavigationPropertyCollection && !tmp.ReadOnly && !tmp.Ignore)
                    {
                        result.Add(p.Name, p.GetValue(instance, null));
                    }
                }
                else
                {
                    result.Add(p.Name, p.GetValue(instance, null));
                }
            }
            return result;
        }

        /// <summary>
        /// Converts dictionary to instance
        /// </summary>
        /// <param name="properties">Dictionary with properties</param>
        /// <typeparam name="T">Type of instance</typeparam>
        /// <returns>Instance with filled properties</returns>
        public static T ConvertDictionaryToEntity<T>(IDictionary<string, object> properties)
        {
            // Activator.CreateInstance needs a public parameterless constructor on T and throws
            // without one.
            T result = (T)System.Activator.CreateInstance(typeof(T));

            PropertyInfo[] pinfos = typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (var d in properties)
            {
                string pinfo = d.Key;
                object value = d.Value;
                // Names are matched case-sensitively, and keys with no matching property are
                // ignored.
                var pinfoRes = pinfos.FirstOrDefault(p => p.Name == pinfo);

                if (pinfoRes != null)
                {
                    var attrs = pinfoRes.GetCustomAttributes(typeof(PropertyAttribute), true);
                    // DBNull taken from DataTable rows is turned into null so that it is not
                    // handed to SetValue as a value.
                    if(value is System.DBNull)
                    {
                        value = null;
                    }
                    if (attrs.Any())
                    {
                        PropertyAttribute t = (PropertyAttribute)attrs[0];
                        if (t == null || !t.NavigationProperty && !t.NavigationPropertyCollection && !t.Ignore)
                        {
                            // SetValue performs no conversion, so the value must already be
                            // assignable to the property type; for example, a long value for an
                            // int property throws.
                            pinfoRes.SetValue(result, value, null);
                        }
                    }
                    else
                    {
                        pinfoRes.SetValue(result, value, null);
                    }
                }
            }
            return result;
        }
    }
}
