/*
 * Creates scratch folders under the user temp path and random-named temp files inside them.
 * GetTempFile resolves the folder through GetTempDir and opens a TempFile, a FileStream that
 * creates the file and, unless KeepAlive is set, deletes it on close. TempFileConfig converts
 * implicitly from a bool or a string, so either can be passed alone.
 */
namespace ValteMex.ReleaseManagement.Model.Security
{
    using System;
    using System.IO;

    public class TempFileService : ITempFileService
    {
        public virtual DirectoryInfo GetTempDir(string directory = null)
        {
            // Null or empty maps to ValteMex\RMS under the temp path. A relative value is combined
            // with the temp path; an absolute value replaces it, as Path.Combine does.
            var relativePath = string.IsNullOrEmpty(directory) ? Path.Combine("ValteMex", "RMS") : directory;
            var tempDir = new DirectoryInfo(Path.Combine(new DirectoryInfo(Path.GetTempPath()).FullName, relativePath));
            if (!tempDir.Exists)
            {
                tempDir.Create();
            }

            var attributes = tempDir.Attributes;

            // The NotContentIndexed flag is added only when missing, keeping the other attributes.
            if ((attributes & FileAttributes.NotContentIndexed) == 0)
            {
                tempDir.Attributes = attributes | FileAttributes.NotContentIndexed;
            }

            return tempDir;
        }

        public virtual TempFile GetTempFile(TempFileConfig config)
        {
            var tempDir = this.GetTempDir(config.Directory);
            // GetRandomFileName gives an 8.3 name; dropping the dot leaves eleven characters with
            // no extension.
            var fileName = Path.GetRandomFileName().Replace(".", string.Empty);

            return new TempFile(Path.Combine(tempDir.FullName, fileName), config.KeepAlive);
        }
    }

    public class TempFile : FileStream
    {
        public FileInfo FileInfo { get; }

        protected internal
            TempFile(string fullName, bool keepAlive = false)
            : this(new FileInfo(fullName), keepAlive)
        {
        }

        /// <summary>
        /// FileMode.Create overwrites an existing file, and FileShare.Read lets others read it
        /// while this stream is open.
        /// </summary>
        protected internal
            TempFile(FileInfo fileInfo, bool keepAlive = false)
            : base(
                VerifyNotNull(fileInfo).FullName,
                FileMode.Create,
                FileAccess.ReadWrite,
                FileShare.Read,
                bufferSize: 65536,
                options: FileOptions.Asynchronous | GetFileOptions(keepAlive))
        {
            this.FileInfo = fileInfo;

            // Marking the file Temporary is best effort: any failure is swallowed and the open
            // stream is kept.
            try
            {
                var attributes = fileInfo.Attributes;

                if ((attributes & FileAttributes.Temporary) == 0)
                {
                    fileInfo.Attributes = attributes | FileAttributes.Temporary;
                }
            }
            catch (Exception ex)
            {
                GC.KeepAlive(ex);
            }
        }

        protected static FileInfo VerifyNotNull(FileInfo fileInfo)
        {
            if (fileInfo == null)
            {
                throw new ArgumentNullException(nameof(fileInfo));
            }

            return fileInfo;
        }

        protected static FileOptions GetFileOptions(bool keepAlive)
        {
            return keepAlive
                       ? FileOptions.None
                       : FileOptions.DeleteOnClose;
        }
    }

    /// <summary>
    /// The default has KeepAlive false and Directory null, giving a file in the default RMS folder
    /// that is deleted on close.
    /// </summary>
    public struct TempFileConfig
    {
        public bool KeepAlive { get; set; }

        public string Directory { get; set; }

        public static implicit operator TempFileConfig(bool keepAlive)
        {
            return new TempFileConfig
            {
                KeepAlive = keepAlive,
            };
        }

        public static implicit operator TempFileConfig(string directory)
        {
            return new TempFileConfig
            {
                Directory = directory,
            };
        }
    }
}
