/*
 * Resolves a Type from a name string and creates instances of it. A name of the form "Type,
 * Assembly" loads that assembly and looks the type up in it. Any other name goes to Type.GetType
 * with only the part before the first comma.
 */
using System;
using System.Reflection;

namespace ValteMex.Orion.Core.Reporting
{
    public sealed class TypeFactory
    {
        public static Type GetType(string typeName)
        {
            if(string.IsNullOrEmpty(typeName)) throw new ArgumentNullException("typeName");

            Type instance = null;

            // Only exactly two comma-separated parts take the assembly path. A fully qualified
            // name with a Version or Culture part splits into more pieces and is resolved from its
            // first part alone.
            var splits = typeName.Split(new[] {','});
            if (splits.Length == 2)
            {
                var assembly = Assembly.Load(splits[1].Trim());
                if(assembly == null) throw new ArgumentException("Missing assembly " + splits[1]);
                
                instance = assembly.GetType(splits[0].Trim());
            }
            else
            {
                instance = Type.GetType(splits[0].Trim());
            }

            // An unresolved type throws ArgumentException whose message is the requested name.
            if (instance == null)
                throw new ArgumentException(typeName);

            return instance;
        }
        public static T CreateInstance<T>(string typeName) where T : class
        {
            // Activator needs a public parameterless constructor; a created object that is not a T
            // becomes InvalidCastException.
            var instance = Activator.CreateInstance(GetType(typeName)) as T;
            if (instance == null)
                throw new InvalidCastException(string.Format("Type {0} doesn't support interface {1}", typeName, typeof(T).Name));
             
            return instance;
        }
    }
}
