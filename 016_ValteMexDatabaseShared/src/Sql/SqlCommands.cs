using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace ValteMex.Database.Shared.Sql
{
    /// <summary>
    /// Provides scripts to execute.
    /// </summary>
    internal static class SqlCommands
    {
        private static string GetStringFromResource(string resource)
        {
            // The resource name is the assembly name plus the dotted path, e.g. "MyLib" and
            // "Sql.Internal.CheckTableExistence.sql" give
            // "MyLib.Sql.Internal.CheckTableExistence.sql".
            Assembly assembly = Assembly.GetExecutingAssembly();
            string resourceName = $"{assembly.GetName().Name}.{resource}";
            var stream = assembly.GetManifestResourceStream(resourceName);
            // GetManifestResourceStream returns null on a missing name; throwing here names the
            // resource rather than failing later with a null reference.
            if (stream == null)
                throw new InvalidOperationException($"Unable to find resource '{resourceName}'");
            // Disposing the reader also closes the stream.
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }

        }
        /// <summary>
        /// Contains commands used for internal purposes.
        /// </summary>
        internal static class Internal
        {
            /// <summary>
            /// Sql Script to create table with database properties
            /// </summary>
            public static string DatabasePropertiesCreate { get; } = GetStringFromResource("Sql.Internal.DatabaseProperties.Create.sql");
            /// <summary>
            /// Sql Script to clear entries from database properties
            /// </summary>
            public static string DatabasePropertiesClear { get; } = GetStringFromResource("Sql.Internal.DatabaseProperties.Clear.sql");
            /// <summary>
            /// Sql Script for checking of table existence
            /// </summary>
            public static string CheckTableExistence { get; } = GetStringFromResource("Sql.Internal.CheckTableExistence.sql");
            /// <summary>
            /// Sql script for checking of entry existence in the property table
            /// </summary>
            public static string DatabasePropertiesExists { get; } = GetStringFromResource("Sql.Internal.DatabaseProperties.Exists.sql");
            /// <summary>
            /// Sql script for reading an entry from the database property table
            /// </summary>
            public static string DatabasePropertiesRead { get; } = GetStringFromResource("Sql.Internal.DatabaseProperties.Read.sql");
            /// <summary>
            /// Sql script for of entry write into the database property table
            /// </summary>
            public static string DatabasePropertiesWrite { get; } = GetStringFromResource("Sql.Internal.DatabaseProperties.Write.sql");
        }
    }
}
