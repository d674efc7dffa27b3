using System;
using System.Globalization;
using System.IO;

namespace ValteMex.Net.ApplicationImprovementProgramLibrary
{
    /// <summary>
    /// Usage statistics of the product's programs: each event is appended, with its time and value, to
    /// the program's statistics file in the common application data folder.
    /// </summary>
    public static class StatStorage
    {
        private static readonly object SyncRoot = new object();

        /// <summary>The client's usage events.</summary>
        public enum CommonAppEvents
        {
            DangerZone,
            Edge,
            EdgeLayerView,
            ObjectGroupedByProperty,
            Printing,
            RunDiscovery,
            VersionAndLicense,
            VisioExportDone,
            reportShown
        }

        public static void Write(string application, CommonAppEvents appEvent)
        {
            WriteFromService(application, appEvent.ToString(), null);
        }

        public static void Write(string application, CommonAppEvents appEvent, string value)
        {
            WriteFromService(application, appEvent.ToString(), value);
        }

        public static void Write(string application, string name, string value)
        {
            WriteFromService(application, name, value);
        }

        public static void WriteFromService(string application, string name)
        {
            WriteFromService(application, name, null);
        }

        public static void WriteFromService(string application, string name, object value)
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ValteMex", "ImprovementProgram");
            var line = string.Format(CultureInfo.InvariantCulture, "{0:o}\t{1}\t{2}{3}", DateTime.UtcNow, name, value, Environment.NewLine);
            lock (SyncRoot)
            {
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, application + ".stats"), line);
            }
        }
    }
}
