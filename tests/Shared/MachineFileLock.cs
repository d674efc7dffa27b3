using System;
using System.IO;
using System.Threading;

namespace Shared
{
    /// <summary>
    /// Machine-wide files of the product (the settings store, the service directory's cache) are shared by
    /// all test assemblies, which run at once: a test that writes one holds this lock across processes
    /// until it has put the file back.
    /// </summary>
    internal static class MachineFileLock
    {
        public static IDisposable Take(string folder, string name)
        {
            Directory.CreateDirectory(folder);
            var stream = new FileStream(Path.Combine(folder, name), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            while (true)
            {
                try { stream.Lock(0, 1); return stream; }
                catch (IOException) { Thread.Sleep(100); }
            }
        }

        public static IDisposable TakeSettings() =>
            Take(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ValteMex"), "settings.test.lock");
    }
}
