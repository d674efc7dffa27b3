/*
 * Supplies scratch directories and temp files; TempFileConfig picks the directory and whether
 * files survive closing.
 */
using JetBrains.Annotations;

namespace ValteMex.ReleaseManagement.Model.Security
{
    using System.IO;

    public interface ITempFileService
    {
        DirectoryInfo GetTempDir([CanBeNull] string dir = null);

        TempFile GetTempFile(TempFileConfig config = default(TempFileConfig));
    }
}
