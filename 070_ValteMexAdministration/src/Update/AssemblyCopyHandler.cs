/*
 * Copies an assembly and every assembly it references, directly or indirectly, that lives in its
 * own folder tree, into a destination folder. Copy indexes each .dll and .exe under the assembly's
 * folder by file name without extension. AddReferences then walks references recursively into a
 * case-insensitive path set, which also stops revisits. AddConfigFiles adds the .config of each
 * collected .exe that has one, and CopyToDestination writes each file at the same relative path
 * under the destination. References with no matching file in the index are skipped.
 */
namespace ValteMex.Administration.Update
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Contract.Logger;
    using Contract.Utils;
    using global::SystemInterface.IO;
    using global::SystemInterface.Reflection;

    public interface IAssemblyCopyHandler
    {
        void Copy(string assemblyFilePath, string destinationDirectory);
    }

    public class AssemblyCopyHandler : IAssemblyCopyHandler
    {
        private readonly IFileInfoFactory fileInfoFactory;
        private readonly IDirectory directory;
        private readonly IAssemblyFactory assemblyFactory;
        private readonly ILogger logger;

        public AssemblyCopyHandler(IFileInfoFactory fileInfoFactory, IDirectory directory,
            IAssemblyFactory assemblyFactory, ILoggerFactory loggerFactory)
        {
            Require.NotNull(fileInfoFactory, nameof(fileInfoFactory));
            Require.NotNull(directory, nameof(directory));
            Require.NotNull(assemblyFactory, nameof(assemblyFactory));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.fileInfoFactory = fileInfoFactory;
            this.directory = directory;
            this.assemblyFactory = assemblyFactory;
            logger = loggerFactory.Create(this);
        }

        public void Copy(string assemblyFilePath, string destinationDirectory)
        {
            logger.Debug($"Creating shadow copy of assembly {assemblyFilePath} to {destinationDirectory} directory");
            var fileInfo = fileInfoFactory.Create(assemblyFilePath);

            // The whole folder tree under the assembly's directory is searched, subfolders
            // included.
            var assembliesPathsByName = GetAllAssemblyFiles(fileInfo.Directory);
            var assembliesToCopy = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
            // The starting assembly goes into the set first, so it is copied even if it references
            // nothing found locally.
            AddReferences(assemblyFilePath, assembliesPathsByName, assembliesToCopy);
            AddConfigFiles(assembliesToCopy);

            CopyToDestination(assembliesToCopy, fileInfo.DirectoryName, destinationDirectory);
            logger.Debug("Shadow copy created");
        }

        private void CopyToDestination(IEnumerable<string> filesToCopy,
            string sourceDirectory, string destinationDirectory)
        {
            if (!directory.Exists(destinationDirectory))
            {
                directory.CreateDirectory(destinationDirectory);
            }

            foreach (var filePath in filesToCopy)
            {
                var relativePath = GetPathRelativeToDirectory(filePath, sourceDirectory);
                var destinationFilePath = Path.Combine(destinationDirectory, relativePath);
                var fileInfo = fileInfoFactory.Create(filePath);
                // Overwrites existing files; a missing subfolder in the destination is
                // created first for nested paths.
                directory.CreateDirectory(Path.GetDirectoryName(destinationFilePath));
                fileInfo.CopyTo(destinationFilePath, true);
            }
        }

        private string GetPathRelativeToDirectory(string filePath, string directoryPath)
        {
            // Cuts the directory's length off the front and drops leading backslashes, so
            // "C:\App\Sub\A.dll" with "C:\App" gives "Sub\A.dll"; filePath must start with
            // directoryPath.
            return filePath.Substring(directoryPath.Length).TrimStart('\\');
        }

        private void AddConfigFiles(HashSet<string> assemblyPaths)
        {
            // Only .exe files are checked, and the config name is the full file name plus
            // ".config", e.g. "Tool.exe.config"; it is added only if it exists.
            var configFiles = assemblyPaths.Where(x => string.Equals(Path.GetExtension(x), ".exe", StringComparison.InvariantCultureIgnoreCase))
                .Select(x => new {filePath = x, configFile = fileInfoFactory.Create(x + ".config")})
                .Where(a => a.configFile.Exists)
                .Select(a => a.configFile.FullName);

            // ToList runs the query before UnionWith, because the query enumerates this same set
            // and changing a HashSet during enumeration throws InvalidOperationException.
            assemblyPaths.UnionWith(configFiles.ToList());
        }

        private void AddReferences(string assemblyFilePath, IDictionary<string, string> assembliesPathsByName,
            HashSet<string> references)
        {
            // Add returns false for a path already present, compared case-insensitively, which
            // ends recursion on cycles and shared dependencies.
            if (!references.Add(assemblyFilePath))
            {
                return;
            }

            // Each assembly is loaded from disk to read its reference list; a reference matches an
            // index entry by its simple name, with no version or culture check.
            foreach (var referenceName in assemblyFactory.LoadFile(assemblyFilePath).GetReferencedAssemblies())
            {
                string referencePath;
                if (assembliesPathsByName.TryGetValue(referenceName.Name, out referencePath))
                {
                    AddReferences(referencePath, assembliesPathsByName, references);
                }
            }
        }

        private static IDictionary<string, string> GetAllAssemblyFiles(IDirectoryInfo directory)
        {
            // Files sharing a name without extension, such as Foo.dll and Sub\Foo.dll or Foo.exe
            // and Foo.dll, collapse into one entry keeping the first returned by GetFiles.
            var assemblyFilePathsByAssemblyName = directory
                .GetFiles("*.*", SearchOption.AllDirectories)
                .Where(x => string.Equals(x.Extension, ".dll", StringComparison.InvariantCultureIgnoreCase) ||
                            string.Equals(x.Extension, ".exe", StringComparison.InvariantCultureIgnoreCase))
                .GroupBy(x => Path.GetFileNameWithoutExtension(x.Name), StringComparer.InvariantCultureIgnoreCase)
                .ToDictionary(x => x.Key, x => x.First().FullName, StringComparer.InvariantCultureIgnoreCase);

            return assemblyFilePathsByAssemblyName;
        }
    }
}
