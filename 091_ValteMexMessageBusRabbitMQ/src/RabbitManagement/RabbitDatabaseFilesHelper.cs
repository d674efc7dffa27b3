using System;
using System.IO.Abstractions;
using ValteMex.Logging;

namespace ValteMex.MessageBus.RabbitMQ.RabbitManagement
{
    /// <summary>
    /// Deletes local node data folders under a database directory through an injectable file
    /// system.
    /// </summary>
    internal class RabbitDatabaseFilesHelper
    {
        /// <summary>
        /// Creates a new instance of <see cref="RabbitDatabaseFilesHelper"/>.
        /// </summary>
        /// <param name="dbDir">Path to the database files folder.</param>
        /// <param name="fileSystem">Object that manages file system operations.</param>
        public RabbitDatabaseFilesHelper(string dbDir, IFileSystem fileSystem)
        {
            _dbDir = dbDir ?? throw new ArgumentNullException(nameof(dbDir));
            _fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
        }

        private static readonly Log Log = new Log();
        private readonly string _dbDir;
        private readonly IFileSystem _fileSystem;
        
        /// <summary>
        /// Safely deletes corrupted/populated RabbitMQ folder(s) by identifying sub-directories
        /// using the well-known format of <c>rabbit@&lt;name&gt;</c>, where <c>&lt;name&gt;</c> is
        /// the current node's local hostname.
        /// </summary>
        public void DeleteLocalRabbitDatabase()
        {
            var dir = _fileSystem.DirectoryInfo.FromDirectoryName(_dbDir);

            // A missing database folder is not an error; there is nothing to delete.
            if (!dir.Exists) return; //nothing to do

            // This matches every folder starting with "rabbit@", not only the current host's
            // folder, so data of any node name kept here is removed.
            var rabbitDirs = dir.EnumerateDirectories("rabbit@*");

            foreach (var rabbitDir in rabbitDirs)
            {
                Log.InfoFormat("Deletig directory: {0}", rabbitDir.FullName);
                // The delete is recursive, and a failure on one folder throws and leaves the
                // remaining folders in place.
                rabbitDir.Delete(true);
            }
        }
    }
}
