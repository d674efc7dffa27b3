/*
 * Stores and loads objects as ".json" files whose names come from the object's type and a key.
 * Each name is looked for in two places: the running assembly's directory and the installers
 * location. Reads try both, local first, and return every copy that deserializes; writes and
 * deletes touch only the installers location. Files are opened through the injected reader and
 * writer factories and converted by the injected serializer. A file that fails to deserialize is
 * logged and skipped rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Parser;

namespace ValteMex.Administration.DataProviders
{
    using SystemInterface.IO;

    public class PersistenceProvider : IPersistenceProvider
    {
        private readonly IDirectory directory;
        private readonly IInstallerPathsProvider installerPathsProvider;
        private readonly IPersistenceDirectoryProvider persistenceDirectoryProvider;
        private readonly ISerializer serializer;
        private readonly IFile file;
        private readonly Func<string, IDisposableStreamWriter> streamWriterFactory;
        private readonly Func<string, IStreamReader> streamReaderFactory;
        private readonly ILogger logger;

        public PersistenceProvider(
            IDirectory directory,
            IPersistenceDirectoryProvider persistenceDirectoryProvider,
            IInstallerPathsProvider installerPathsProvider,
            ISerializer serializer,
            IFile file,
            Func<string, IStreamReader> streamReaderFactory,
            Func<string, IDisposableStreamWriter> streamWriterFactory, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(directory, nameof(directory));
            Require.NotNull(serializer, nameof(serializer));
            Require.NotNull(streamReaderFactory, nameof(streamReaderFactory));
            Require.NotNull(streamWriterFactory, nameof(streamWriterFactory));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(persistenceDirectoryProvider, nameof(persistenceDirectoryProvider));
            Require.NotNull(installerPathsProvider, nameof(installerPathsProvider));
            Require.NotNull(file, nameof(file));
            this.directory = directory;
            this.installerPathsProvider = installerPathsProvider;
            this.persistenceDirectoryProvider = persistenceDirectoryProvider;
            this.serializer = serializer;
            this.file = file;
            this.streamWriterFactory = streamWriterFactory;
            this.streamReaderFactory = streamReaderFactory;
            // The logger is created for the runtime type, so a subclass logs under its own name.
            logger = loggerFactory(GetType());
        }

        public IEnumerable<T> Retrieve<T>()
        {
            // A null key falls back to the "observability" key in GetFileName.
            return Retrieve<T>(null);
        }

        public IEnumerable<T> Retrieve<T>(string key)
        {
            // The result holds zero, one or two items, one for each location whose file exists and
            // deserializes.
            var fileName = GetFileName(typeof(T), key);

            return DeserializeFromCacheDirectories<T>(fileName);
        }

        public void Remove<T>()
        {
            // Only the default-key file in the installers location is deleted; a copy in the local
            // directory is left in place.
            var fileName = GetFileName(typeof(T));
            var fullInstallersPath = GetFullInstallersPath(fileName);
            file.Delete(fullInstallersPath);
        }

        public string Persist<T>(T entityToPersist)
        {
            return Persist(entityToPersist, null);
        }

        public string Persist<T>(T entityToPersist, string key)
        {
            Require.NotNull(entityToPersist);

            // The name comes from the runtime type, not from T. An object persisted through a
            // base-typed T must therefore be read back with Retrieve of its own runtime type.
            var fileName = GetFileName(entityToPersist.GetType(), key);

            return DoSerialize(entityToPersist, fileName);
        }

        public IEnumerable<string> GetPossibleCachePaths<T>(string key = null)
        {
            var fileName = GetFileName(typeof(T), key);

            // This order, local then installers, matches the order in which
            // DeserializeFromCacheDirectories adds results, and the persisted catalog provider
            // relies on it to pick the local copy first. The paths are produced lazily and may
            // point to files that do not exist.
            yield return GetFullLocalPath(fileName);
            yield return GetFullInstallersPath(fileName);
        }

        /// <summary>
        /// A null or whitespace key becomes "observability". For example, ProductCatalogModel gives
        /// "ValteMex.Administration.ProductCatalog.Model.ProductCatalogModel_observability.json".
        /// </summary>
        private static string GetFileName(Type entityType, string entityKey = null)
        {
            if (string.IsNullOrWhiteSpace(entityKey))
            {
                entityKey = "observability";
            }

            var modelFullName = entityType.FullName;
            return $"{modelFullName}_{entityKey}.json";
        }

        private void EnsureFolderExists()
        {
            var directoryLocation = installerPathsProvider.InstallersLocation;
            if (!directory.Exists(directoryLocation))
            {
                directory.CreateDirectory(directoryLocation);
            }
        }

        private string DoSerialize<T>(T entityToPersist, string fileName)
        {
            // Only the installers folder is created, since it is the only place written to.
            EnsureFolderExists();
            var fullInstallersPath = GetFullInstallersPath(fileName);

            // The writer is disposed before the path is returned to the caller.
            using (var streamWriter = streamWriterFactory(fullInstallersPath))
            {
                serializer.Serialize(streamWriter, entityToPersist);
            }

            return fullInstallersPath;
        }

        private IEnumerable<T> DeserializeFromCacheDirectories<T>(string fileName)
        {
            var result = new List<T>();

            var fullLocalPath = GetFullLocalPath(fileName);
            AddObjectIfDeserialized<T>(fullLocalPath, result);

            var fullInstallersPath = GetFullInstallersPath(fileName);
            AddObjectIfDeserialized<T>(fullInstallersPath, result);

            return result;
        }

        private void AddObjectIfDeserialized<T>(string fullInstallersPath, ICollection<T> result)
        {
            // A missing file is skipped silently, without the debug message.
            if (!file.Exists(fullInstallersPath))
            {
                return;
            }

            try
            {
                var installersLocationObject = Deserialize<T>(fullInstallersPath);
                result.Add(installersLocationObject);
            }
            catch
            {
                logger.Debug($"Cannot deserialize file {fullInstallersPath}."); // ignore exceptions when retrieving from serialized data
            }
        }

        private T Deserialize<T>(string fullPath)
        {
            using (var streamReader = streamReaderFactory(fullPath))
            {
                return serializer.Deserialize<T>(streamReader);
            }
        }

        private string GetFullInstallersPath(string fileName)
        {
            return Path.Combine(installerPathsProvider.InstallersLocation, fileName);
        }

        private string GetFullLocalPath(string fileName)
        {
            var installerDllDirectory = persistenceDirectoryProvider.GetLocalDirectory();
            return Path.Combine(installerDllDirectory, fileName);
        }
    }
}
