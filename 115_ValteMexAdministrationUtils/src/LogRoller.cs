using System.IO;

namespace ValteMex.Administration.Utils
{
    /// <summary>
    /// Shifts fileName to fileName.1, fileName.1 to fileName.2 and so on; the copy numbered
    /// maxFiles is deleted first, so at most maxFiles rolled copies stay.
    /// </summary>
    public class LogRoller : ILogRoller
    {
        public void RollFilenames(string directory, string fileName, int maxFiles)
        {
            string path = Path.Combine(directory, fileName);
            if (File.Exists(path + "." + maxFiles))
            {
                File.Delete(path + "." + maxFiles);
            }
            for (int i = maxFiles - 1; i >= 1; i--)
            {
                if (File.Exists(path + "." + i))
                {
                    File.Move(path + "." + i, path + "." + (i + 1));
                }
            }
            if (maxFiles > 0 && File.Exists(path))
            {
                File.Move(path, path + ".1");
            }
        }
    }
}
