/*
 * Inspects a target folder for attributes the installer does not accept, currently only
 * Compressed, and checks whether a path's volume is read-only. Folder checks go through the
 * injected directory abstractions. The volume check calls the Win32 GetVolumeInformation function
 * on the path's root.
 */
namespace ValteMex.Administration.Installer.Utils
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;

    using ValteMex.Administration.Contract.Utils;

    using SystemInterface.IO;

    public class FolderAttributesDetector : IFolderAttributesDetector
    {
        private readonly IDirectory directory;

        private readonly IDirectoryInfoFactory directoryInfoFactory;

        public FolderAttributesDetector(IDirectory directory, IDirectoryInfoFactory directoryInfoFactory)
        {
            Require.NotNull(directory, nameof(directory));
            this.directory = directory;
            this.directoryInfoFactory = directoryInfoFactory;
        }

        /// <summary>
        /// Walks up from the path to the nearest folder that exists and checks that folder.
        /// Example: for C:\a\b\c where only C:\a exists, C:\a's attributes are read. If no ancestor
        /// exists, the list comes back empty.
        /// </summary>
        public IReadOnlyList<FileAttributes> GetNotAllowedFolderAttributes(string path)
        {
            Require.NotNull(path, nameof(path));

            var validPath = path;
            while (!string.IsNullOrEmpty(validPath) && !this.directory.Exists(validPath))
            {
                var parentDirInfo = this.directory.GetParent(validPath);
                validPath = parentDirInfo?.FullName;
            }

            if (string.IsNullOrEmpty(validPath))
            {
                return new List<FileAttributes>(0);
            }

            var pathInfo = this.directoryInfoFactory.Create(validPath);
            var notSupportedFolderFlags = new List<FileAttributes>();

            if (pathInfo.Attributes.HasFlag(FileAttributes.Compressed))
            {
                notSupportedFolderFlags.Add(FileAttributes.Compressed);
            }

            return notSupportedFolderFlags;
        }

        /// <summary>
        /// Reads the volume flags of the path's root directory and tests only the read-only-volume
        /// bit.
        /// </summary>
        public bool IsDriveReadOnly(string path)
        {
            var currentFilePathDriveFlags = this.GetVolumeFlags(this.directory.GetDirectoryRoot(path));
            return currentFilePathDriveFlags.HasFlag(Volume.FileReadOnlyVolume);
        }

        [DllImport(
            "kernel32.dll",
            CharSet = CharSet.Auto)]
        private static extern long GetVolumeInformation(
            string lpRootPathName,
            StringBuilder lpVolumeNameBuffer,
            [MarshalAs(UnmanagedType.U4)] uint nVolumeNameSize,
            [MarshalAs(UnmanagedType.U4)] ref uint lpVolumeSerialNumber,
            [MarshalAs(UnmanagedType.U4)] ref uint lpMaximumComponentLength,
            [MarshalAs(UnmanagedType.U4)] ref Volume lpFileSystem,
            StringBuilder lpFileSystemNameBuffer,
            [MarshalAs(UnmanagedType.U4)] uint nFileSystemNameSize);

        /// <summary>
        /// Only the file-system flags output is returned; the volume name, file-system name, serial
        /// number and component length are discarded.
        /// </summary>
        private Volume GetVolumeFlags(string strDriveLetter)
        {
            uint maximumComponentLength = 0;
            uint serialNumber = 0;

            var nameBuffer = new StringBuilder(256);

            Volume systemFlags = 0;
            var systemNameBuffer = new StringBuilder(256);
            GetVolumeInformation(
                strDriveLetter,
                nameBuffer,
                (uint)nameBuffer.Capacity,
                ref serialNumber,
                ref maximumComponentLength,
                ref systemFlags,
                systemNameBuffer,
                (uint)systemNameBuffer.Capacity);

            return systemFlags;
        }

        /// <summary>
        /// Flag bits for the file-system flags output of GetVolumeInformation; only
        /// FileReadOnlyVolume is tested in this class.
        /// </summary>
        [Flags]
        private enum Volume
        {
            FileCasePreservedNames = 0x0002,

            FileCaseSensitiveSearch = 0x0001,

            FileDaxVolume = 0x20000000,

            FileFileCompression = 0x0010,

            FileNamedStreams = 0x00040000,

            FileReadOnlyVolume = 0x00080000,

            FileVolumeIsCompressed = 0x00008000
        }
    }
}
