/*
 * Serves installer package files through the OWIN IFileSystem interface. TryGetFileInfo strips
 * slashes from the request path, lets IFileDownloadUtils map it to a real package path and wraps
 * an existing file in the nested FileInfo. TryGetDirectoryContents answers only for the root path.
 * It lists the files of the installers folder and adds each file's old-format counterpart when one
 * exists. The nested FileInfo is read-only and never a directory, and it opens its stream with a
 * buffer size that is read from app settings on every call and clamped to a fixed range.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using Microsoft.Owin.FileSystems;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using SystemInterface.IO;
using IFileInfo = Microsoft.Owin.FileSystems.IFileInfo;

namespace ValteMex.Administration.Utils
{
    internal class PackageFileSystem : IFileSystem
    {
        private readonly ILogger log;
        private readonly IPath pathServices;
        private readonly IDirectory directoryServices;
        private readonly IFileInfoFactory fileInfoFactory;
        private readonly IInstallerPathsProvider installerPathsProvider;
        private readonly IFileDownloadUtils fileDownloadUtils;

        /// <summary>
        /// Every dependency is required. The logger is created for the runtime type, and both a
        /// null factory and a factory that returns null throw ArgumentNullException for
        /// loggerFactory.
        /// </summary>
        public PackageFileSystem(IPath pathServices, IDirectory directoryServices, IFileInfoFactory fileInfoFactory, IInstallerPathsProvider installerPathsProvider, IFileDownloadUtils fileDownloadUtils, Func<Type, ILogger> loggerFactory)
        {
            this.pathServices = pathServices ?? throw new ArgumentNullException(nameof(pathServices));
            this.directoryServices = directoryServices ?? throw new ArgumentNullException(nameof(directoryServices));
            this.fileInfoFactory = fileInfoFactory ?? throw new ArgumentNullException(nameof(fileInfoFactory));
            this.installerPathsProvider = installerPathsProvider ?? throw new ArgumentNullException(nameof(installerPathsProvider));
            this.fileDownloadUtils = fileDownloadUtils ?? throw new ArgumentNullException(nameof(fileDownloadUtils)); ;
            log = loggerFactory?.Invoke(GetType()) ?? throw new ArgumentNullException(nameof(loggerFactory));
            log.Debug("Service created!");
        }

        public bool TryGetFileInfo(string subpath, out IFileInfo fileInfo)
        {
            fileInfo = null;

            // Trimming both ends turns "/pkg.msi/" or "\\pkg.msi" into "pkg.msi". A null path
            // stays null and a path made only of slashes becomes empty, and both are rejected
            // below.
            string subpathFix = subpath?.Trim(new[] { '/', '\\' });
            if (String.IsNullOrEmpty(subpathFix))
            {
                log.Debug("TryGetFileInfo((null-or-empty))");
                return false;
            }

            // Only a non-empty result from this mapping is used; the raw subpath is not passed to
            // the file factory.
            string validPackage = this.fileDownloadUtils.GetValidPackageFilePath(subpathFix);
            if (String.IsNullOrEmpty(value: validPackage))
            {
                log.DebugFormat("TryGetFileInfo({0}) N/A", subpathFix);
                return false;
            }

            // A null wrapper and a missing file are treated the same way and logged as N/E.
            var file = this.fileInfoFactory.Create(path: validPackage);
            if (file is null || !file.Exists)
            {
                log.DebugFormat("TryGetFileInfo({0}) ({1}) N/E", subpathFix, validPackage);
                return false;
            }

            log.DebugFormat("TryGetFileInfo({0}) => \"{1}\" OK", subpathFix, validPackage);
            fileInfo = new FileInfo(this, file);
            return true;
        }


        public bool TryGetDirectoryContents(string subpath, out IEnumerable<IFileInfo> contents)
        {
            contents = null;

            // Only the exact string "/" is accepted. Any other path, including "" or a subfolder,
            // returns false and leaves contents null.
            if (String.IsNullOrEmpty(subpath) || !subpath.Equals(value: "/"))
            {
                log.DebugFormat("TryGetDirectoryContents({0}) N/A", subpath);
                return false;
            }

            string installerDirPath = this.installerPathsProvider.InstallersLocation;
            if (String.IsNullOrEmpty(value: installerDirPath))
            {
                log.DebugFormat("TryGetDirectoryContents({0}) InstallersLocation ({1}) N/A", subpath, installerDirPath);
                return false;
            }

            if (!this.directoryServices.Exists(path: installerDirPath))
            {
                log.DebugFormat("TryGetDirectoryContents({0}) InstallersLocation ({1}) N/E", subpath, installerDirPath);
                return false;
            }

            string[] files = this.directoryServices.GetFiles(path: installerDirPath);
            // The capacity allows one entry per file, and old-format additions can grow the list
            // beyond it.
            var list = new List<IFileInfo>(capacity: files.Length);
            foreach (string item in files)
            {
                var file = this.fileInfoFactory.Create(path: item);
                if (file.Exists)
                    list.Add(item: new FileInfo(this, file));

                // When the provider maps a file name to a different old-format name and that file
                // exists, it is added as a second entry, so one package can appear under both
                // names.
                string oldFormatFileName = this.installerPathsProvider.GetOldFormatFileName(filename: item);
                if (oldFormatFileName != item)
                {
                    var oldFormatFile = this.fileInfoFactory.Create(path: oldFormatFileName);
                    if (oldFormatFile.Exists)
                        list.Add(item: new FileInfo(this, oldFormatFile));
                }
            }

            log.DebugFormat("TryGetDirectoryContents({0}) => \"{1}\" [{2}]", subpath, installerDirPath, list.Count);

            contents = list;
            return true;
        }

        /// <summary>
        /// Adapts a SystemInterface file wrapper to the OWIN IFileInfo shape. The owner reference
        /// is kept only so GetBufferSize can use the owning file system's logger.
        /// </summary>
        internal class FileInfo : IFileInfo
        {
            private readonly PackageFileSystem owner;
            private readonly SystemInterface.IO.IFileInfo fileItem;

            public FileInfo(PackageFileSystem owner, SystemInterface.IO.IFileInfo fileItem)
            {
                this.owner = owner ?? throw new ArgumentNullException(nameof(owner));
                this.fileItem = fileItem ?? throw new ArgumentNullException(nameof(fileItem));
            }

            public long Length { get => this.fileItem.Length; }
            public string PhysicalPath { get => this.fileItem.FullName; }
            public string Name { get => this.fileItem.Name; }
            /// <summary>
            /// Uses the UTC last-write time of the underlying file.
            /// </summary>
            public DateTime LastModified { get => this.fileItem.LastWriteTimeUtc.DateTimeInstance; }
            public bool IsDirectory { get => false; }
            public Stream CreateReadStream()
            {
                int bufferSize = GetBufferSize();
                // FileShare.ReadWrite lets other handles keep reading or writing the package while
                // it is streamed. The caller owns the returned stream and must dispose it.
                return new FileStream(PhysicalPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, bufferSize, FileOptions.Asynchronous | FileOptions.SequentialScan);
            }

            private int GetBufferSize()
            {
                // Looked up on each stream open. A missing or non-integer value falls back to
                // 65536.
                string bufferSizeValue = ConfigurationManager.AppSettings["Server:Package:BufferSize"];
                if (bufferSizeValue != null && int.TryParse(bufferSizeValue, out int bufferSize))
                {
                    int limitedBufferSize = GetLimitedBufferSize(value: bufferSize);
                    this.owner.log.DebugFormat("Server:Package:BufferSize = {0}", limitedBufferSize);
                    return limitedBufferSize;
                }

                this.owner.log.DebugFormat("Server:Package:BufferSize ?? {0}", bufferSizeValue);
                return 65536;
            }

            /// <summary>
            /// Clamps the value to the range 4096 to 4194304. For example, 1000 becomes 4096,
            /// 8388608 becomes 4194304 and 131072 is kept. Zero and negative values also become
            /// 4096.
            /// </summary>
            private static int GetLimitedBufferSize(int value)
            {
                if (value <= 4096)
                    return 4096;

                if (value >= 4194304)
                    return 4194304;

                return value;
            }
        }
    }
}
