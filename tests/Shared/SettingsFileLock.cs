using System;
using System.IO;
using System.Threading;

namespace Shared
{
    /// <summary>
    /// The machine's settings store (CommonApplicationData/ValteMex/settings.json) is one file for all test
    /// assemblies, which run at once: a test that writes it holds this lock across processes until it has
    /// put the file back.
    /// </summary>
    internal static class SettingsFileLock
    {
        public static IDisposable Take()
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ValteMex");
            Directory.CreateDirectory(folder);
            var stream = new FileStream(Path.Combine(folder, "settings.test.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            while (true)
            {
                try { stream.Lock(0, 1); return stream; }
                catch (IOException) { Thread.Sleep(100); }
            }
        }
    }
}
