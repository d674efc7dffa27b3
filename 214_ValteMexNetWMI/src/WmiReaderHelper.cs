using System;
using System.Data;

namespace ValteMex.Net.WMI
{
    /// <summary>
    /// Reads a column of a WMI result row; a missing or null value gives the type's default.
    /// </summary>
    public static class WmiReaderHelper
    {
        public static T ReadValue<T>(IDataReader reader, string name)
        {
            var value = reader[name];
            if (value == null || value is DBNull)
                return default(T);
            return (T)Convert.ChangeType(value, typeof(T));
        }
    }
}
