/*
 * Forwards existence checks and directory creation to the static Directory class, so callers can
 * depend on IDirectoryWrapper instead.
 */
using System.IO;

namespace ValteMex.Orion.Common.SystemIO
{
    public class DirectoryWrapper : IDirectoryWrapper
    {
        public bool Exists(string path)
        {
            return Directory.Exists(path);
        }

        public DirectoryInfo CreateDirectory(string path)
        {
            return Directory.CreateDirectory(path);
        }
    }
}
