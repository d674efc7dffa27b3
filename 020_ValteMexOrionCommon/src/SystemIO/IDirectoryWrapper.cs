using System.IO;

namespace ValteMex.Orion.Common.SystemIO
{
    public interface IDirectoryWrapper
    {
        bool Exists(string path);

        DirectoryInfo CreateDirectory(string path);
    }
}
