/*
 * Opens a ZipArchive over the stream's underlying StreamInstance in the requested mode and returns
 * it wrapped in ZipArchiveWrap, so callers work only through IZipArchive.
 */
namespace ValteMex.Administration.Utils
{
    using global::System.IO.Compression;
    using SystemInterface.IO.Compression;
    using SystemWrapper.IO.Compression;
    using IZipArchive = SystemInterface.IO.Compression.IZipArchive;

    public class ZipArchiveFactory : IZipArchiveFactory
    {
        public IZipArchive Create(SystemInterface.IO.IStream stream, ZipArchiveMode zipArchiveMode)
        {
            var zipArchive = new ZipArchive(stream.StreamInstance, zipArchiveMode);
            return new ZipArchiveWrap(zipArchive);
        }
    }
}
