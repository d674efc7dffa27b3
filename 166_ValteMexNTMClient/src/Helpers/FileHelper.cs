using System.IO;
using ValteMex.Logging;

namespace ValteMex.NTM.Client.Helpers
{
    /// <summary>
    /// File checks of the map and result files.
    /// </summary>
    public static class FileHelper
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// True while another process holds the file open (it cannot be opened for exclusive
        /// read and write).
        /// </summary>
        public static bool IsFileLocked(string path)
        {
            try
            {
                using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    return false;
                }
            }
            catch (IOException)
            {
                return File.Exists(path);
            }
        }

        /// <summary>
        /// Deletes the file; false (logged) when it could not be deleted.
        /// </summary>
        public static bool RemoveFile(string path)
        {
            try
            {
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    File.Delete(path);
                }
                return true;
            }
            catch (IOException ex)
            {
                log.Warn($"Can't remove file {path}", ex);
                return false;
            }
            catch (System.UnauthorizedAccessException ex)
            {
                log.Warn($"Can't remove file {path}", ex);
                return false;
            }
        }
    }
}
