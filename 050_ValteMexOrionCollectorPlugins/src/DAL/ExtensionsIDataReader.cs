/*
 * Reads a column by name and returns the given default when it holds DBNull; otherwise it casts
 * the value to T.
 */
using System.Data;

namespace ValteMex.Orion.Collector.Plugins.DAL
{
    public static class ExtensionsIDataReader
    {
        public static T GetWithDefault<T>(this IDataReader reader, string name, T defaultValue)
        {
            int ordinal = reader.GetOrdinal(name);
            if (reader.IsDBNull(ordinal))
                return defaultValue;
            return (T)reader.GetValue(ordinal);
        }
    }
}
