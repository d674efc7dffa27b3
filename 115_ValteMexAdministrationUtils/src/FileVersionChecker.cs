/*
 * Reads a file's four-part file version through the injected file and version-info abstractions,
 * and returns null when the file does not exist.
 */
using System;
using ValteMex.Administration.Contract.Installer;
using ValteMex.Administration.Contract.Utils;
using SystemInterface.Diagnostics;
using SystemInterface.IO;

namespace ValteMex.Administration.Utils
{
    public class FileVersionChecker : IFileVersionChecker
    {
        private readonly IFile file;
        private readonly IFileVersionInfoFactory fileVersionInfo;

        public FileVersionChecker(IFile file, IFileVersionInfoFactory fileVersionInfo)
        {
            Require.NotNull(file, nameof(file));
            Require.NotNull(fileVersionInfo, nameof(fileVersionInfo));
            this.file = file;
            this.fileVersionInfo = fileVersionInfo;
        }

        public Version GetFileVersion(string filePath)
        {
            if (!this.file.Exists(filePath))
            {
                return null;
            }

            var versionInfo = this.fileVersionInfo.GetVersionInfo(filePath);
            // Uses the four file-version parts, not the product version, so the result always has
            // all four components set.
            return new Version(versionInfo.FileMajorPart, versionInfo.FileMinorPart, versionInfo.FileBuildPart, versionInfo.FilePrivatePart);
        }
    }
}
