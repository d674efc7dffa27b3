/*
 * Holds the default whitelist of type names and answers whether a Type is on it. On the first
 * Contains call it loads every line of an embedded resource, then every line of an optional file
 * under the common application data folder, and keeps the combined set for the instance's
 * lifetime. A Type is turned into a name without assembly information before lookup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace ValteMex.Serialization.Json.Binders
{
    interface IWellKnownTypesStorage
    {
        bool Contains(Type type);
    }

    internal class WellKnownTypesStorage : IWellKnownTypesStorage
    {
        public static readonly WellKnownTypesStorage DefaultInstance = new WellKnownTypesStorage();

        /// <summary>
        /// PublicationOnly lets racing threads each run the loader while only one set is kept; a
        /// failed load is not cached, so the next Contains tries again.
        /// </summary>
        private readonly Lazy<HashSet<string>> _whiteList;

        public WellKnownTypesStorage() : this(GetKnownTypes)
        {
        }

        public WellKnownTypesStorage(Func<IEnumerable<string>> getKnownTypes)
        {
            if (getKnownTypes == null)
            {
                throw new ArgumentNullException(nameof(getKnownTypes));
            }

            _whiteList = new Lazy<HashSet<string>>(() =>
            {
                return new HashSet<string>(getKnownTypes());
            }, LazyThreadSafetyMode.PublicationOnly);
        }

        public bool Contains(Type type)
        {
            var typeName = GetSimpleTypeName(type);
            return _whiteList.Value.Contains(typeName);
        }

        /// <summary>
        /// Generic types become Namespace.Name plus bracketed argument names, recursively:
        /// List&lt;int&gt; gives System.Collections.Generic.List`1[[System.Int32]], and
        /// Dictionary&lt;string,int&gt; gives Dictionary`2[[System.String],[System.Int32]] after
        /// the namespace.
        /// </summary>
        private static string GetSimpleTypeName(Type type)
        {
            if (!type.IsGenericType)
            {
                return type.FullName;
            }

            var genericPart = string.Join(",", type.GetGenericArguments().Select(n => "[" + GetSimpleTypeName(n) + "]"));
            return $"{type.Namespace}.{type.Name}[{genericPart}]";
        }

        /// <summary>
        /// Each line is taken verbatim as one name, with no trimming or CSV splitting, and is
        /// matched case-sensitively by the default HashSet comparer; as an iterator, nothing is
        /// read until the lazy factory enumerates it.
        /// </summary>
        private static IEnumerable<string> GetKnownTypes()
        {
            var assembly = Assembly.GetExecutingAssembly();
            var resourceName = "ValteMex.Serialization.Whitelist.csv";

            using (var stream = assembly.GetManifestResourceStream(resourceName))
            using (var reader = new StreamReader(stream))
            {
                var line = reader.ReadLine();
                while (line != null)
                {
                    yield return line;
                    line = reader.ReadLine();
                }
            }

            var knownTypesPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "ValteMex", "serialization-whitelist.csv");

            if (File.Exists(knownTypesPath))
            {
                var lines = File.ReadAllLines(knownTypesPath);
                foreach (var line in lines)
                {
                    yield return line;
                }
            }
        }
    }
}
