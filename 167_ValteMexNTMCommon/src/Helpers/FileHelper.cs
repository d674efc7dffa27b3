using System.IO;

namespace ValteMex.NTM.Common.Helpers
{
    public static class FileHelper
    {
        /// <summary>
        /// Deletes a file; false when it could not be deleted (in use, denied), and true when it is gone.
        /// </summary>
        public static bool RemoveFile(string fileName)
        {
            try
            {
                File.Delete(fileName);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (System.UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// True while another process holds the file open (it cannot be opened for exclusive read
        /// and write).
        /// </summary>
        public static bool IsFileLocked(string fileName)
        {
            try
            {
                using (new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    return false;
                }
            }
            catch (IOException)
            {
                return File.Exists(fileName);
            }
        }
    }
}
