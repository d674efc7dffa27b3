/*
 * Supplies two base directories: one under the machine-wide application data folder, and the
 * folder holding the running assembly.
 */
using System;
using System.IO;
using System.Reflection;

namespace ValteMex.Administration.DataProviders
{
    public class PersistenceDirectoryProvider : IPersistenceDirectoryProvider
    {
        public string GetDataDirectory()
        {
            var commonData =
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            return Path.Combine(commonData, Settings.Default.CommonAppDataRelativePath);
        }
        public string GetLocalDirectory()
        {
            var assemblyLocation = Assembly.GetExecutingAssembly().CodeBase;
            // CodeBase is a file URI, so it is converted to a local path before the directory part
            // is taken.
            var path = new Uri(assemblyLocation).LocalPath;
            return Path.GetDirectoryName(path);
        }
    }
}
