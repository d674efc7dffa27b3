/*
 * Writes in-memory byte arrays as entries of a new zip file. Zip first normalizes the target name,
 * then opens a create-mode file stream and an archive over it through the injected factories, and
 * writes each ZipInfo's bytes into its own entry with fastest compression. The nested using blocks
 * dispose the archive before the file stream, so the zip directory is written while the stream is
 * still open.
 */
using ValteMex.Administration.Contract.Utils;
using SystemInterface.IO;
using SystemInterface.IO.Compression;
using System.Collections.Generic;
using System.IO.Compression;

namespace ValteMex.Administration.Utils
{
    public class StreamZipper : IStreamZipper
    {
        public StreamZipper(IFileStreamFactory fileStreamFactory,
            IZipArchiveFactory zipArchiveFactory)
        {
            Require.NotNull(fileStreamFactory, nameof(fileStreamFactory));
            Require.NotNull(zipArchiveFactory, nameof(zipArchiveFactory));
            this.fileStreamFactory = fileStreamFactory;
            this.zipArchiveFactory = zipArchiveFactory;
        }

        public void Zip(string path, IReadOnlyCollection<ZipInfo> zipInfo)
        {
            // An unsupported extension throws here, before any file is created or truncated.
            var pathFileName = GetFileName(path);
            // FileMode.Create overwrites any existing file at this path.
            using (var fileStream = fileStreamFactory.Create(pathFileName, global::System.IO.FileMode.Create))
            using (var zipArchive = zipArchiveFactory.Create(fileStream, ZipArchiveMode.Create))
            {
                foreach (var zip in zipInfo)
                {
                    // Each entry stream is closed before the next CreateEntry, because an archive
                    // in Create mode allows only one open entry at a time. Duplicate entry names
                    // are not rejected.
                    using (var zipEntryStream = zipArchive.CreateEntry(zip.ArchiveEntryName, CompressionLevel.Fastest).Open())
                    {
                        var bytes = zip.Bytes;
                        zipEntryStream.Write(bytes, 0, bytes.Length);
                    }
                }
            }
        }

        private string GetFileName(string path)
        {
            var extension = global::System.IO.Path.GetExtension(path);
            // The comparison is case-sensitive. For example, "logs" becomes "logs.zip", "logs.zip"
            // is kept, and both "logs.ZIP" and "logs.txt" throw ArgumentException.
            bool isZip = extension == ZipFileExtension;

            if (isZip)
            {
                return path;
            }
            else if (string.IsNullOrWhiteSpace(extension))
            {
                return path + ZipFileExtension;
            }
            else
            {
                throw new global::System.ArgumentException($"File {path} ahs unsupported extension.");
            }
        }

        private readonly IFileStreamFactory fileStreamFactory;
        private readonly IZipArchiveFactory zipArchiveFactory;
        const string ZipFileExtension = ".zip";
    }
}
