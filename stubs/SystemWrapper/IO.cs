// Stands in for the SystemWrapper/SystemInterface library (interfaces in SystemInterface.IO,
// wrappers in SystemWrapper.IO): each wrapper hands its calls to the System.IO class it wraps.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace SystemInterface.IO
{
    public interface IStreamReader : IDisposable
    {
        StreamReader StreamReaderInstance { get; }
    }

    public interface IStreamWriter : IDisposable
    {
        StreamWriter StreamWriterInstance { get; }
    }

    public interface IStream : IDisposable
    {
        Stream StreamInstance { get; }

        void Write(byte[] buffer, int offset, int count);

        void Flush();

        void CopyTo(IStream destination);
    }

    public interface IFileStream : IStream
    {
    }

    public interface IFileStreamFactory
    {
        IFileStream Create(string path, FileMode mode);
        IFileStream Create(string path, FileMode mode, FileAccess access);

        IFileStream Create(string path, FileMode mode, FileAccess access, FileShare share);
    }

    public interface IMemoryStream : IStream
    {
        byte[] ToArray();
    }

    public interface IMemoryStreamFactory
    {
        IMemoryStream Create();
    }

    public interface IFile
    {
        bool Exists(string path);

        IFileStream Create(string path);

        void Delete(string path);

        void Copy(string sourceFileName, string destFileName);

        void Copy(string sourceFileName, string destFileName, bool overwrite);

        string ReadAllText(string path);

        string[] ReadAllLines(string path);

        void WriteAllText(string path, string contents);

        void WriteAllLines(string path, string[] contents);

        void WriteAllBytes(string path, byte[] bytes);

        byte[] ReadAllBytes(string path);

        void Move(string sourceFileName, string destFileName);

        IFileStream Open(string path, FileMode mode);

        IFileStream OpenRead(string path);

        IFileStream OpenWrite(string path);

        IStreamReader OpenText(string path);

        FileAttributes GetAttributes(string path);

        void SetAttributes(string path, FileAttributes fileAttributes);
    }

    public interface IDirectory
    {
        bool Exists(string path);

        IDirectoryInfo GetParent(string path);

        string GetDirectoryRoot(string path);

        IDirectoryInfo CreateDirectory(string path);

        void Delete(string path, bool recursive);

        string[] GetFiles(string path, string searchPattern);

        string[] GetFiles(string path);

        string[] GetFiles(string path, string searchPattern, SearchOption searchOption);

        IEnumerable<string> EnumerateFiles(string path, string searchPattern);

        IEnumerable<string> EnumerateFiles(string path, string searchPattern, SearchOption searchOption);

        string[] GetDirectories(string path, string searchPattern);

        string[] GetDirectories(string path, string searchPattern, SearchOption searchOption);
    }

    public interface IPath
    {
        string Combine(string path1, string path2);

        string Combine(string path1, string path2, string path3);

        char DirectorySeparatorChar { get; }

        string GetTempPath();

        bool HasExtension(string path);

        string GetDirectoryName(string path);

        string GetFileName(string path);

        string GetFullPath(string path);

        string GetPathRoot(string path);

        char[] GetInvalidPathChars();

        char[] GetInvalidFileNameChars();
    }

    public interface IFileInfo
    {
        bool Exists { get; }

        string FullName { get; }

        string Name { get; }

        string Extension { get; }

        long Length { get; }

        string DirectoryName { get; }

        IDirectoryInfo Directory { get; }

        SystemInterface.IDateTime LastWriteTimeUtc { get; }

        IFileInfo CopyTo(string destFileName, bool overwrite);

        void Delete();
    }

    public interface IFileInfoFactory
    {
        IFileInfo Create(string path);
    }

    public interface IDirectoryInfo
    {
        bool Exists { get; }

        string FullName { get; }

        string Name { get; }

        IDirectoryInfo Parent { get; }

        FileAttributes Attributes { get; }

        void Delete(bool recursive);

        DateTime CreationTime { get; }

        IFileInfo[] GetFiles(string searchPattern, SearchOption searchOption);

        IDirectoryInfo[] GetDirectories();

        IDirectoryInfo[] GetDirectories(string searchPattern, SearchOption searchOption);
    }

    public interface IDirectoryInfoFactory
    {
        IDirectoryInfo Create(string path);
    }
}

namespace SystemWrapper.IO
{
    using SystemInterface.IO;

    public class StreamReaderWrap : IStreamReader
    {
        public StreamReaderWrap(StreamReader streamReader)
        {
            StreamReaderInstance = streamReader;
        }

        public StreamReader StreamReaderInstance { get; }

        public void Dispose()
        {
            StreamReaderInstance.Dispose();
        }
    }

    public class StreamWriterWrap : IStreamWriter
    {
        public StreamWriterWrap(StreamWriter streamWriter)
        {
            StreamWriterInstance = streamWriter;
        }

        public StreamWriterWrap(Stream stream) : this(new StreamWriter(stream))
        {
        }

        public StreamWriterWrap(string path) : this(new StreamWriter(path))
        {
        }

        public StreamWriterWrap(Stream stream, Encoding encoding) : this(new StreamWriter(stream, encoding))
        {
        }

        public StreamWriterWrap(string path, bool append) : this(new StreamWriter(path, append))
        {
        }

        public StreamWriterWrap(Stream stream, Encoding encoding, int bufferSize) : this(new StreamWriter(stream, encoding, bufferSize))
        {
        }

        public StreamWriterWrap(string path, bool append, Encoding encoding) : this(new StreamWriter(path, append, encoding))
        {
        }

        public StreamWriterWrap(string path, bool append, Encoding encoding, int bufferSize) : this(new StreamWriter(path, append, encoding, bufferSize))
        {
        }

        public StreamWriter StreamWriterInstance { get; }

        public void Dispose()
        {
            StreamWriterInstance.Dispose();
        }
    }

    public class StreamWrap : IStream
    {
        public StreamWrap(Stream stream)
        {
            StreamInstance = stream;
        }

        public Stream StreamInstance { get; }

        public void Write(byte[] buffer, int offset, int count)
        {
            StreamInstance.Write(buffer, offset, count);
        }

        public void Flush()
        {
            StreamInstance.Flush();
        }

        public void CopyTo(IStream destination)
        {
            StreamInstance.CopyTo(destination.StreamInstance);
        }

        public void Dispose()
        {
            StreamInstance.Dispose();
        }
    }

    public class FileStreamWrap : StreamWrap, IFileStream
    {
        public FileStreamWrap(FileStream fileStream) : base(fileStream)
        {
        }
    }

    public class FileStreamWrapFactory : IFileStreamFactory
    {
        public IFileStream Create(string path, FileMode mode)
        {
            return new FileStreamWrap(new FileStream(path, mode));
        }

        public IFileStream Create(string path, FileMode mode, FileAccess access)
        {
            return new FileStreamWrap(new FileStream(path, mode, access));
        }

        public IFileStream Create(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return new FileStreamWrap(new FileStream(path, mode, access, share));
        }
    }

    public class MemoryStreamWrap : StreamWrap, IMemoryStream
    {
        public MemoryStreamWrap(MemoryStream memoryStream) : base(memoryStream)
        {
        }

        public byte[] ToArray() => ((MemoryStream)StreamInstance).ToArray();
    }

    public class MemoryStreamFactory : IMemoryStreamFactory
    {
        public IMemoryStream Create() => new MemoryStreamWrap(new MemoryStream());
    }

    public class FileWrap : IFile
    {
        public bool Exists(string path) => File.Exists(path);

        public IFileStream Create(string path) => new FileStreamWrap(File.Create(path));

        public void Delete(string path) => File.Delete(path);

        public void Copy(string sourceFileName, string destFileName) => File.Copy(sourceFileName, destFileName);

        public void Copy(string sourceFileName, string destFileName, bool overwrite) => File.Copy(sourceFileName, destFileName, overwrite);

        public string ReadAllText(string path) => File.ReadAllText(path);

        public string[] ReadAllLines(string path) => File.ReadAllLines(path);

        public void WriteAllText(string path, string contents) => File.WriteAllText(path, contents);

        public void WriteAllLines(string path, string[] contents) => File.WriteAllLines(path, contents);

        public void WriteAllBytes(string path, byte[] bytes) => File.WriteAllBytes(path, bytes);

        public byte[] ReadAllBytes(string path) => File.ReadAllBytes(path);

        public void Move(string sourceFileName, string destFileName) => File.Move(sourceFileName, destFileName);

        public IFileStream Open(string path, FileMode mode) => new FileStreamWrap(File.Open(path, mode));

        public IFileStream OpenRead(string path) => new FileStreamWrap(File.OpenRead(path));

        public IFileStream OpenWrite(string path) => new FileStreamWrap(File.OpenWrite(path));

        public IStreamReader OpenText(string path) => new StreamReaderWrap(File.OpenText(path));

        public FileAttributes GetAttributes(string path) => File.GetAttributes(path);

        public void SetAttributes(string path, FileAttributes fileAttributes) => File.SetAttributes(path, fileAttributes);
    }

    public class DirectoryWrap : IDirectory
    {
        public bool Exists(string path) => Directory.Exists(path);

        public IDirectoryInfo GetParent(string path)
        {
            var parent = Directory.GetParent(path);
            return parent == null ? null : new DirectoryInfoWrap(parent);
        }

        public string GetDirectoryRoot(string path) => Directory.GetDirectoryRoot(path);

        public IDirectoryInfo CreateDirectory(string path) => new DirectoryInfoWrap(Directory.CreateDirectory(path));

        public void Delete(string path, bool recursive) => Directory.Delete(path, recursive);

        public string[] GetFiles(string path, string searchPattern) => Directory.GetFiles(path, searchPattern);

        public string[] GetFiles(string path) => Directory.GetFiles(path);

        public string[] GetFiles(string path, string searchPattern, SearchOption searchOption) => Directory.GetFiles(path, searchPattern, searchOption);

        public IEnumerable<string> EnumerateFiles(string path, string searchPattern) => Directory.EnumerateFiles(path, searchPattern);

        public IEnumerable<string> EnumerateFiles(string path, string searchPattern, SearchOption searchOption) => Directory.EnumerateFiles(path, searchPattern, searchOption);

        public string[] GetDirectories(string path, string searchPattern) => Directory.GetDirectories(path, searchPattern);

        public string[] GetDirectories(string path, string searchPattern, SearchOption searchOption) => Directory.GetDirectories(path, searchPattern, searchOption);
    }

    public class PathWrap : IPath
    {
        public string Combine(string path1, string path2) => Path.Combine(path1, path2);

        public string Combine(string path1, string path2, string path3) => Path.Combine(path1, path2, path3);

        public char DirectorySeparatorChar => Path.DirectorySeparatorChar;

        public string GetTempPath() => Path.GetTempPath();

        public bool HasExtension(string path) => Path.HasExtension(path);

        public string GetDirectoryName(string path) => Path.GetDirectoryName(path);

        public string GetFileName(string path) => Path.GetFileName(path);

        public string GetFullPath(string path) => Path.GetFullPath(path);

        public string GetPathRoot(string path) => Path.GetPathRoot(path);

        public char[] GetInvalidPathChars() => Path.GetInvalidPathChars();

        public char[] GetInvalidFileNameChars() => Path.GetInvalidFileNameChars();
    }

    public class FileInfoWrap : IFileInfo
    {
        private readonly FileInfo fileInfo;

        public FileInfoWrap(FileInfo fileInfo)
        {
            this.fileInfo = fileInfo;
        }

        public bool Exists => fileInfo.Exists;

        public string FullName => fileInfo.FullName;

        public string Name => fileInfo.Name;

        public string Extension => fileInfo.Extension;

        public long Length => fileInfo.Length;

        public string DirectoryName => fileInfo.DirectoryName;

        public IDirectoryInfo Directory => new DirectoryInfoWrap(fileInfo.Directory);

        public SystemInterface.IDateTime LastWriteTimeUtc => new SystemWrapper.DateTimeWrap(fileInfo.LastWriteTimeUtc);

        public IFileInfo CopyTo(string destFileName, bool overwrite) => new FileInfoWrap(fileInfo.CopyTo(destFileName, overwrite));

        public void Delete() => fileInfo.Delete();
    }

    public class FileInfoFactory : IFileInfoFactory
    {
        public IFileInfo Create(string path) => new FileInfoWrap(new FileInfo(path));
    }

    public class DirectoryInfoWrap : IDirectoryInfo
    {
        private readonly DirectoryInfo directoryInfo;

        public DirectoryInfoWrap(DirectoryInfo directoryInfo)
        {
            this.directoryInfo = directoryInfo;
        }

        public bool Exists => directoryInfo.Exists;

        public string FullName => directoryInfo.FullName;

        public string Name => directoryInfo.Name;

        public IDirectoryInfo Parent => directoryInfo.Parent == null ? null : new DirectoryInfoWrap(directoryInfo.Parent);

        public FileAttributes Attributes => directoryInfo.Attributes;

        public DateTime CreationTime => directoryInfo.CreationTime;

        public void Delete(bool recursive) => directoryInfo.Delete(recursive);

        public IDirectoryInfo[] GetDirectories() =>
            directoryInfo.GetDirectories().Select(d => (IDirectoryInfo)new DirectoryInfoWrap(d)).ToArray();

        public IDirectoryInfo[] GetDirectories(string searchPattern, SearchOption searchOption) =>
            directoryInfo.GetDirectories(searchPattern, searchOption).Select(d => (IDirectoryInfo)new DirectoryInfoWrap(d)).ToArray();

        public IFileInfo[] GetFiles(string searchPattern, SearchOption searchOption) =>
            directoryInfo.GetFiles(searchPattern, searchOption).Select(f => (IFileInfo)new FileInfoWrap(f)).ToArray();
    }

    public class DirectoryInfoFactory : IDirectoryInfoFactory
    {
        public IDirectoryInfo Create(string path) => new DirectoryInfoWrap(new DirectoryInfo(path));
    }
}
