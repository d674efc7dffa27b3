/*
 * Writes and reads prepared website packs: System.IO.Packaging packages that store each file as a
 * part named by a new GUID, plus one mapping part. The mapping gives each GUID a target name and
 * an optional deploy condition. LoadPreparedPackageFromStream opens a pack just long enough to
 * read the mapping, then returns a task that keeps the stream factory and reopens the pack when
 * StartCopyFiles is called. Create loads all "*.webpack" packs and then all "*.webpackCompiled"
 * packs from a directory, orders each set with PathsSorter, and keeps the result fixed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Serialization;
using ValteMex.Logging;
using ValteMex.Packaging.Contract;
using ValteMex.Packaging.Contract.PostActions.Website;

namespace ValteMex.Packaging.Core.PostActions.Website
{
    using Package = System.IO.Packaging.Package;

    public class PreparedTaskManager : IPreparedTaskManager
    {
        /// <summary>
        /// The loader finds the mapping part only through MappingRelationshipTypeName, so writer
        /// and reader must use the same strings.
        /// </summary>
        private static readonly string FileRelationshipTypeName = "/rels/file";
        private static readonly string MappingRelationshipTypeName = "/rels/mapping";
        private static readonly Log log = new Log();

        private readonly IEnumerable<IPreparedTask> tasks;

        /// <summary>
        /// A missing directory gives a manager with no tasks. Otherwise ToArray runs the lazy
        /// loader, so every pack is opened and its mapping read here, and a bad pack throws from
        /// Create.
        /// </summary>
        public static IPreparedTaskManager Create(string directory, IVariableReplacement variableReplacement)
        {
            if (!Directory.Exists(directory))
            {
                return new PreparedTaskManager(Enumerable.Empty<IPreparedTask>());
            }

            return new PreparedTaskManager(GetAllPreparedTasksFromDirectory(directory, variableReplacement, new PathsSorter()).ToArray());
        }

        private PreparedTaskManager(IEnumerable<IPreparedTask> tasks)
        {
            // Copying to an array means later enumerations return the same task objects and do not
            // reload.
            this.tasks = tasks.ToArray();
        }

        /// <summary>
        /// Holds the mapping read at load time. The file data is reachable only between
        /// StartCopyFiles and Dispose, while pkg is open.
        /// </summary>
        private class PreparedTask : IPreparedTask, IDisposable
        {
            private Stream inputStream;
            private System.IO.Packaging.Package pkg;

            public Func<Stream> DataStreamFactory { get; set; }
            public PackageID Package { get; set; }
            public bool Compiled { get; set; }
            public bool Federated { get; set; }
            public MappedFiles FilesMapping { get; set; }
            public IVariableReplacement VariableReplacement { get; set; }

            /// <summary>
            /// The deploy conditions are evaluated each time this is called, using the current
            /// variable values.
            /// </summary>
            public IEnumerable<string> GetFileList()
            {
                return FilesMapping.Files
                    .Where(DoDeploy)
                    .Select(item => item.TargetName)
                    .ToArray();
            }

            /// <summary>
            /// Opens a fresh stream through the factory and a read-only package on it. It returns
            /// itself, so disposing the result closes both.
            /// </summary>
            public IDisposable StartCopyFiles()
            {
                inputStream = DataStreamFactory();
                pkg = System.IO.Packaging.Package.Open(inputStream, FileMode.Open, FileAccess.Read);
                return this;
            }

            public void CopyFileDataToStream(string filename, Stream outputStream)
            {
                // The lookup ignores case and searches every mapping, including ones that
                // GetFileList filters out. SingleOrDefault throws if two target names match the
                // requested name.
                FileMapping fileMapping = FilesMapping.Files.SingleOrDefault(item => item.TargetName.Equals(filename, StringComparison.OrdinalIgnoreCase));
                if (fileMapping == null)
                {
                    throw new ArgumentException("File not found in task: " + filename, nameof(filename));
                }

                if (pkg == null)
                {
                    throw new InvalidOperationException("StartCopyFiles wasn't called");
                }

                Guid source = fileMapping.FileId;

                // The part URI is rebuilt from the GUID exactly as the writer built it, so a GUID
                // g becomes part "/g".
                Uri fileUri = PackUriHelper.CreatePartUri(new Uri(source.ToString(), UriKind.Relative));
                using (Stream dataStream = pkg.GetPart(fileUri).GetStream())
                {
                    dataStream.CopyTo(outputStream);
                }
            }

            /// <summary>
            /// An empty or missing condition means the file is deployed. Otherwise the condition is
            /// variable-replaced, and only a result equal to "False" in any case excludes the file;
            /// any other value, such as "0" or "no", still deploys it.
            /// </summary>
            private bool DoDeploy(FileMapping fileMapping)
            {
                if (string.IsNullOrEmpty(fileMapping.Deploy))
                {
                    return true;
                }

                string deploy = VariableReplacement.Replace(fileMapping.Deploy);

                return !bool.FalseString.Equals(deploy, StringComparison.OrdinalIgnoreCase);
            }

            /// <summary>
            /// The empty using blocks dispose each field only if it is non-null. The package is
            /// disposed before the stream it was opened on. Nulling pkg makes CopyFileDataToStream
            /// fail until StartCopyFiles runs again.
            /// </summary>
            public void Dispose()
            {
                using (pkg)
                {
                }

                using (inputStream)
                {
                }

                pkg = null;
                inputStream = null;
            }
        }

        /// <summary>
        /// Used when a pack is loaded from the directory; Name is the pack file's name without its
        /// extension.
        /// </summary>
        private class PreparedTaskWithName : PreparedTask, ITaskName
        {
            /// <inheritdoc />
            public string Name { get; set; }
        }

        /// <summary>
        /// The XML shape of the mapping part inside every pack, read back by
        /// LoadPreparedPackageFromStream.
        /// </summary>
        [XmlType("mappedfiles")]
        public sealed class MappedFiles
        {
            [XmlElement("packageid")]
            public string PackageID { get; set; }

            [XmlElement("filemapping")]
            public List<FileMapping> Files { get; set; }

            [XmlElement("federated")]
            public bool Federated { get; set; }
        }

        [XmlType("filemapping")]
        public sealed class FileMapping
        {
            [XmlElement("fileid")]
            public Guid FileId { get; set; }

            [XmlElement("targetname")]
            public string TargetName { get; set; }

            [XmlElement("deploy")]
            public string Deploy { get; set; }
        }

        /// <summary>
        /// Source is the path read while packing, Target the name recorded in the mapping, and
        /// Deploy the optional condition that DoDeploy later evaluates.
        /// </summary>
        public sealed class WebFile
        {
            public string Source { get; private set; }
            public string Target { get; private set; }
            public string Deploy { get; private set; }

            public WebFile(string source, string target, string deploy = null)
            {
                Source = source;
                Target = target;
                Deploy = deploy;
            }        
        }

        /// <summary>
        /// Takes the source-opening function as a parameter; the public overload passes one that
        /// reads from disk.
        /// </summary>
        internal static void CreatePreparedPackToStreamInternal(Stream outputStream, PackageID packageId, IEnumerable<WebFile> files,
            Func<string, Stream> fileStreamFactory, bool federated = false)
        {
            using (Package pkg = Package.Open(outputStream, FileMode.Create))
            {
                var mappings = new Dictionary<Guid, Tuple<string, string>>();

                foreach (WebFile file in files)
                {
                    // Every file gets a new GUID as its part name. Two WebFiles with the same
                    // target therefore get two parts and two mapping entries, and
                    // CopyFileDataToStream then throws for that name.
                    Guid guid = Guid.NewGuid();

                    Uri dataPartUri =
                        PackUriHelper.CreatePartUri(new Uri(guid.ToString(), UriKind.Relative));
                    PackagePart dataPart = pkg.CreatePart(dataPartUri, ContentTypes.Default, CompressionOption.Maximum);
                    using (Stream destStream = dataPart.GetStream())
                    using (Stream sourceStream = fileStreamFactory(file.Source))
                    {
                        sourceStream.CopyTo(destStream);
                    }

                    // Each data part is tied to the package by a file relationship.
                    pkg.CreateRelationship(dataPart.Uri, TargetMode.Internal, FileRelationshipTypeName);
                    mappings.Add(guid, new Tuple<string, string>(file.Target, file.Deploy));
                }

                var mappedFiles = mappings.Select(item => new FileMapping() {FileId = item.Key, TargetName = item.Value.Item1, Deploy = item.Value.Item2})
                    .ToArray();

                MappedFiles mapping = new MappedFiles() {PackageID = packageId.Value, Files = mappedFiles.ToList(), Federated = federated};

                XmlCleanSerializer<MappedFiles> serializer = XmlCleanSerializer<MappedFiles>.CreateForOrionNamespaces();
                // The reader finds this part through the mapping relationship, not through this
                // fixed URI.
                Uri mappingPartUri = PackUriHelper.CreatePartUri(new Uri(@"\website\mapping", UriKind.Relative));
                PackagePart mappingsPart = pkg.CreatePart(mappingPartUri, ContentTypes.Default, CompressionOption.Maximum);
                using (Stream stream = mappingsPart.GetStream())
                {
                    serializer.SerializeToStream(mapping, stream);
                }

                pkg.CreateRelationship(mappingsPart.Uri, TargetMode.Internal, MappingRelationshipTypeName);

                pkg.Close();
            }
        }

        public static void CreatePreparedPackToStream(Stream outputStream, PackageID packageId, IEnumerable<WebFile> files, bool federated = false)
        {
            // Each source path is opened read-only, and the internal loop disposes the stream
            // after copying it.
            Func<string, Stream> streamFactory = name => new FileInfo(name).OpenRead();

            CreatePreparedPackToStreamInternal(outputStream, packageId, files, streamFactory, federated);
        }

        public static IPreparedTask LoadPreparedPackageFromStream(Func<Stream> inputStreamFactory, IVariableReplacement variableReplacement)
        {
            // Loads a pack as not compiled and without a name.
            return LoadPreparedPackageFromStream(inputStreamFactory, variableReplacement, false);
        }

        public static IPreparedTask LoadPreparedPackageFromStream(Func<Stream> inputStreamFactory, IVariableReplacement variableReplacement, bool compiled)
        {
            return LoadPreparedPackageFromStream(inputStreamFactory, variableReplacement, compiled, null);
        }

        /// <summary>
        /// The stream is opened here only to read the mapping and is closed before the task is
        /// returned. Single() throws unless the pack has exactly one mapping relationship.
        /// </summary>
        private static IPreparedTask LoadPreparedPackageFromStream(Func<Stream> inputStreamFactory, IVariableReplacement variableReplacement, bool compiled, string name)
        {
            using (Stream inputStream = inputStreamFactory())
            {
                using (Package pkg = Package.Open(inputStream, FileMode.Open, FileAccess.Read))
                {
                    PackageRelationship relationship = pkg.GetRelationshipsByType(MappingRelationshipTypeName).Single();
                    PackagePart mapping = pkg.GetPart(relationship.TargetUri);
                    XmlCleanSerializer<MappedFiles> serializer = XmlCleanSerializer<MappedFiles>.CreateForOrionNamespaces();
                    MappedFiles mappedFiles = null;
                    using (Stream mappingStream = mapping.GetStream(FileMode.Open))
                    {
                        mappedFiles = serializer.DeserializeFromStream(mappingStream);
                    }

                    // A null name gives a plain task; otherwise the task also implements ITaskName
                    // with the given name.
                    var task = name == null ? new PreparedTask() : new PreparedTaskWithName() { Name = name };
                    task.Package = new PackageID(mappedFiles.PackageID);
                    task.FilesMapping = mappedFiles;
                    task.DataStreamFactory = inputStreamFactory;
                    task.VariableReplacement = variableReplacement;
                    task.Compiled = compiled;
                    // Federated comes from the pack's own mapping, while Compiled comes from the
                    // caller.
                    task.Federated = mappedFiles.Federated;

                    LogFilesMapping(name, task.FilesMapping);

                    return task;
                }
            }
        }

        private static void LogFilesMapping(string name, MappedFiles mappedFiles)
        {
            var fileMappingsReport = GetFilesMappingDescriptions(mappedFiles.Files);

            log.Trace($"Mapped files loaded for {name}, PackageID: {mappedFiles.PackageID}, Federated: {mappedFiles.Federated}" + Environment.NewLine + string.Join(Environment.NewLine, fileMappingsReport));
        }

        /// <summary>
        /// This is a lazy iterator, so the descriptions are built only when string.Join enumerates
        /// them.
        /// </summary>
        private static IEnumerable<string> GetFilesMappingDescriptions(IEnumerable<FileMapping> fileMappings)
        {
            foreach (var fileMapping in fileMappings)
            {
                yield return GetFileMappingDescription(fileMapping);
            }
        }

        private static string GetFileMappingDescription(FileMapping fileMapping)
        {
            return $"FileId: {fileMapping.FileId}, Deploy: {fileMapping.Deploy}, TargetName: {fileMapping.TargetName}";
        }

        /// <summary>
        /// This is an iterator, so each pack is opened only as enumeration reaches it. All
        /// non-compiled packs come first, then the compiled ones with Compiled set to true, and
        /// only the top directory is searched.
        /// </summary>
        private static IEnumerable<IPreparedTask> GetAllPreparedTasksFromDirectory(string directory, IVariableReplacement variableReplacement, IPathsSorter pathsSorter)
        {
            log.Info("Getting prepared tasks from directory: " + directory);
            var nonCompiled = Directory.GetFiles(directory, "*.webpack", SearchOption.TopDirectoryOnly);
            var nonCompiledOrdered = pathsSorter.OrderByVersion(nonCompiled);
            foreach (var file in nonCompiledOrdered)
            {
                var fileInfo = new FileInfo(file);
                log.Debug("Loading file " + file);
                // fileInfo is declared inside the loop, so each factory captures its own file and
                // reopens that file on every StartCopyFiles.
                Func<Stream> factory = () => fileInfo.Open(FileMode.Open, FileAccess.Read);
                yield return LoadPreparedPackageFromStream(factory, variableReplacement, false, Path.GetFileNameWithoutExtension(fileInfo.Name));
            }

            var compiled = Directory.GetFiles(directory, "*.webpackCompiled", SearchOption.TopDirectoryOnly);
            var compiledOrdered = pathsSorter.OrderByVersion(compiled);
            foreach (var file in compiledOrdered)
            {
                var fileInfo = new FileInfo(file);
                log.Debug("Loading file " + file);
                Func<Stream> factory = () => fileInfo.Open(FileMode.Open, FileAccess.Read);
                yield return LoadPreparedPackageFromStream(factory, variableReplacement, true, Path.GetFileNameWithoutExtension(fileInfo.Name));
            }
        }

        public IEnumerable<IPreparedTask> GetAllPreparedTasks()
        {
            // Returns the same array every time, so the task objects, and any open copy state in
            // them, are shared between callers.
            return tasks;
        }
    }
}
