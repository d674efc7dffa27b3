/*
 * Builds a readable text dump of any object's public properties for log output, using reflection.
 * The one-argument overload forwards with null values hidden. Properties are written one per line
 * inside braces in ordinal name order; non-string collections expand into bracketed comma lists of
 * their elements; objects with no public non-indexed properties fall back to their own ToString.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Text;

namespace ValteMex.Interfaces.Common.Helpers
{
    public class LoggingHelper
    {
        #region Methods
        public static string DumpObjectProperties(Object objectToDump)
        {
            return DumpObjectProperties(objectToDump, false);
        }
        public static string DumpObjectProperties(Object objectToDump, bool includeNullValues)
        {
            // Returns early so GetType below is never called on null.
            if (objectToDump == null)
                return "[null]";

            var dumpBuilder = new StringBuilder();
            var objectType = objectToDump.GetType();

            dumpBuilder.AppendFormat("[{0}]: ", objectType.Name);
            // Indexers are dropped because GetValue without index arguments would throw for them;
            // ordinal sorting keeps output stable across runs and cultures, since reflection order
            // is not guaranteed.
            var properties = objectType.GetProperties()
                .Where(p => !p.GetIndexParameters().Any())
                .OrderBy(p => p.Name, StringComparer.Ordinal).ToList();

            if (properties.Count > 0)
            {
                dumpBuilder.AppendLine("{");

                foreach (var propertyInfo in properties)
                {
                    object value = propertyInfo.GetValue(objectToDump, null);

                    if (value != null)
                    {
                        // Strings are IEnumerable too and are excluded so they print whole, not
                        // char by char. The declared property type is checked, so a list held in a
                        // property typed object prints through ToString.
                        if (propertyInfo.PropertyType != typeof(string) && propertyInfo.PropertyType.GetInterfaces().Any(t => t == typeof(IEnumerable)))
                        {
                            dumpBuilder.AppendFormat("{0}: [", propertyInfo.Name);

                            bool addComa = false;

                            // Elements are appended as objects, so nested collections are not
                            // expanded and null elements append nothing; a property Items holding
                            // {1, 2} prints "Items: [1, 2]".
                            foreach (var e in (IEnumerable)value)
                            {
                                if (addComa)
                                    dumpBuilder.Append(", ");

                                dumpBuilder.Append(e);
                                addComa = true;
                            }

                            dumpBuilder.AppendLine("]");
                        }
                        else
                        {
                            dumpBuilder.AppendFormat("{0}: {1}", propertyInfo.Name, value);
                            dumpBuilder.AppendLine();
                        }
                    }
                    else if (includeNullValues)
                    {
                        dumpBuilder.AppendFormat("{0}: [null]", propertyInfo.Name);
                        dumpBuilder.AppendLine();
                    }
                }

                dumpBuilder.AppendLine("}");
            }
            else
            {
                // Example: a plain new object() has no public properties and dumps as "[Object]:
                // System.Object".
                dumpBuilder.AppendLine(objectToDump.ToString());
            }

            return dumpBuilder.ToString();
        }
        #endregion
    }
}
