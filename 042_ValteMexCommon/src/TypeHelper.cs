using System;
using System.Linq;

namespace ValteMex.Common
{
    /// <summary>
    /// Finds a type by its assembly-qualified name, also among the assemblies already loaded
    /// (plug-ins loaded from their own folders).
    /// </summary>
    public static class TypeHelper
    {
        public static Type GetType(string typeName, bool throwOnError, bool ignoreCase)
        {
            return Type.GetType(typeName, name => AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name.Name) ?? System.Reflection.Assembly.Load(name),
                null, throwOnError, ignoreCase);
        }
    }
}
