/*
 * Abstracts creating a zip archive wrapper over a stream, opened in a given ZipArchiveMode.
 */
using System.IO.Compression;
using SystemInterface.IO;
using SystemInterface.IO.Compression;

namespace ValteMex.Administration.Utils
{
    public interface IZipArchiveFactory
    {
        IZipArchive Create(IStream stream, ZipArchiveMode zipArchiveMode);
    }
}
