// Stands in for the SystemWrapper/SystemInterface library's System.IO.Compression wrappers: each
// call goes to the wrapped ZipArchive.
using System;
using System.IO.Compression;
using SystemInterface.IO;

namespace SystemInterface.IO.Compression
{
    public interface IZipArchive : IDisposable
    {
        IZipArchiveEntry CreateEntry(string entryName, CompressionLevel compressionLevel);
    }

    public interface IZipArchiveEntry
    {
        IStream Open();
    }
}

namespace SystemWrapper.IO.Compression
{
    using SystemInterface.IO.Compression;
    using SystemWrapper.IO;

    public class ZipArchiveWrap : IZipArchive
    {
        private readonly ZipArchive zipArchive;

        public ZipArchiveWrap(ZipArchive zipArchive)
        {
            this.zipArchive = zipArchive;
        }

        public IZipArchiveEntry CreateEntry(string entryName, CompressionLevel compressionLevel) =>
            new ZipArchiveEntryWrap(zipArchive.CreateEntry(entryName, compressionLevel));

        public void Dispose() => zipArchive.Dispose();
    }

    public class ZipArchiveEntryWrap : IZipArchiveEntry
    {
        private readonly ZipArchiveEntry entry;

        public ZipArchiveEntryWrap(ZipArchiveEntry entry)
        {
            this.entry = entry;
        }

        public IStream Open() => new StreamWrap(entry.Open());
    }
}
