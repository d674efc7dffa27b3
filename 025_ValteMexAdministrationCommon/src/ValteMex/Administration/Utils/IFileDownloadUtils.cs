/*
 * Declares mapping a package file name to a valid package file path.
 */
namespace ValteMex.Administration.Utils
{
    public interface IFileDownloadUtils
    {
        string GetValidPackageFilePath(string filename);
    }
}
