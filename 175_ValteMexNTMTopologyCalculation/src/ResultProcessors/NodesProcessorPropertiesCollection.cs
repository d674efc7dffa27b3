/*
 * Holds named values of any type in a string-keyed dictionary. Adding under an existing name
 * replaces the old value. Lookups return null, not an exception, for missing names.
 */
using System.Collections.Generic;

namespace ValteMex.NTM.Topology.Calculation.ResultProcessors
{
    public class NodesProcessorPropertiesCollection
    {
        private readonly Dictionary<string, object> data = new Dictionary<string, object>();

        public void Add<T>(string propName, T objectToAdd)
        {
            if (!data.ContainsKey(propName))
            {
                data.Add(propName, null);
            }
            data[propName] = objectToAdd;
        }

        public void RemoveByName(string name)
        {
            if (!data.ContainsKey(name))
            {
                return;
            }
            data.Remove(name);
        }

        public void Clear()
        {
            data.Clear();
        }

        /// <summary>
        /// Returns null when the name is absent, maps to null or holds a value that is not a T, so
        /// a null result does not tell these cases apart.
        /// </summary>
        public T Get<T>(string name) where T: class 
        {
            if (!data.ContainsKey(name) || data[name] == null)
            {
                return null;
            }
            if (!(data[name] is T))
            {
                return null;
            }
            return data[name] as T;
        }

        public object Get(string name)
        {
            if (!data.ContainsKey(name) || data[name] == null)
            {
                return null;
            }
            return data[name];
        }

        /// <summary>
        /// True even when the stored value is null, though both Get methods then return null.
        /// </summary>
        public bool HasProperty(string name)
        {
            return data.ContainsKey(name);
        }
    }
}
