/*
 * Holds files open for reading in a process-wide map keyed by path. Other processes can still read
 * and write a held file but cannot delete or rename it until Unlock closes the stream. Lock and
 * Unlock serialize on one lock object and log failures as warnings instead of throwing.
 */
using System.IO;
using System.Collections.Generic;
using ValteMex.Logging;

namespace ValteMex.NTM.Client.Helpers
{
    public static class FileLockHelper
    {
        private static readonly Log log = new Log();
        private static readonly object syncRoot = new object();
        private static readonly Dictionary<string, FileStream> lockers = new Dictionary<string, FileStream>();

        public static void Lock(string filePath)
        {
            if (string.IsNullOrEmpty(filePath)) return;

            lock (syncRoot)
            {
                try
                {
                    // Locking is not counted: a second Lock on the same path does nothing, and one
                    // Unlock releases it. Keys are compared as exact strings, so two spellings of
                    // one file get separate streams.
                    if (!lockers.ContainsKey(filePath))
                    {
                        lockers.Add(filePath, File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
                    }
                }
                catch (System.Exception err)
                {
                    log.Warn("Failed to lock the file: ", err);
                }
            }
        }

        public static void Unlock(string filePath)
        {
            if (string.IsNullOrEmpty(filePath)) return;

            lock (syncRoot)
            {
                try
                {
                    FileStream stream;
                    lockers.TryGetValue(filePath, out stream);
                    if (stream != null)
                    {
                        stream.Close();
                        lockers.Remove(filePath);
                    }
                }
                catch (System.Exception err)
                {
                    log.Warn("Failed to unlock the file: ", err);
                }
            }
        }

        public static bool IsLocked(string filePath)
        {
            return lockers.ContainsKey(filePath);
        }
    }
}
