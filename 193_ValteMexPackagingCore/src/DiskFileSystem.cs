using System.Collections.Generic;
using System.IO;
using ValteMex.Packaging.Contract;

namespace ValteMex.Packaging.Core
{
    /// <summary>
    /// The packaging file operations on this machine's disk.
    /// </summary>
    public class DiskFileSystem : IFileSystem
    {
        public bool FileExists(string path) => File.Exists(path);

        public bool DirectoryExists(string path) => Directory.Exists(path);

        public void EnsureDirectoryExists(string path) => Directory.CreateDirectory(path);

        public IEnumerable<string> GetFilesInFolder(string folder, bool recursive) =>
            Directory.EnumerateFiles(folder, "*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);

        public string GetFullPath(string path) => Path.GetFullPath(path);

        public Stream OpenFileForReading(string path) => File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read);

        public Stream OpenOrCreateFileForWriting(string path) => File.Open(path, FileMode.Create, FileAccess.Write);

        public void DeleteFile(string path) => File.Delete(path);
    }
}
