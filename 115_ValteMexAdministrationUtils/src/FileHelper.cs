/*
 * File-system helpers built on injected directory and file abstractions plus the current
 * installation configuration. They locate the parent installation directory, copy a tree without
 * overwriting, list files recursively with ignore prefixes, and delete a tree while sparing
 * ignored paths. Deletion first tries the plain delete; on any exception it falls back to clearing
 * file attributes and deleting file by file, collecting every failure into one AggregateException.
 * CopyDirectory reads the source through DirectoryInfo and FileInfo directly rather than through
 * the injected abstractions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Extensions;
using SystemInterface.IO;

namespace ValteMex.Administration.Utils
{
    public class FileHelper : IFileHelper
    {
        private readonly IDirectory directory;
        private readonly IFile file;
        private readonly ICurrentOrionConfiguration currentOrionConfiguration;

        public FileHelper(IDirectory directory, IFile file, ICurrentOrionConfiguration currentOrionConfiguration)
        {
            Require.NotNull(directory, nameof(directory));
            Require.NotNull(file, nameof(file));
            Require.NotNull(currentOrionConfiguration, nameof(currentOrionConfiguration));
            this.directory = directory;
            this.file = file;
            this.currentOrionConfiguration = currentOrionConfiguration;
        }

        /// <summary>
        /// If the install path ends in ValteMex\Orion, this returns the ValteMex parent; otherwise
        /// it returns the install path unchanged.
        /// </summary>
        public string GetValteMexDir()
        {
            var info = new global::System.IO.DirectoryInfo(currentOrionConfiguration.InstallPath);
            return Constants.OrionDirectoryName.EqualsIgnoreCase(info.Name)
                   && Constants.ValteMexDirectoryName.EqualsIgnoreCase(info.Parent?.Name)
                       ? info.Parent.FullName
                       : currentOrionConfiguration.InstallPath;
        }

        /// <summary>
        /// Copies a file only when the destination has no file of that name, so existing files are
        /// kept, then recurses into each subdirectory. A missing source is ignored and no
        /// destination directory is created for it.
        /// </summary>
        public void CopyDirectory(string sourceDirName, string destDirName)
        {
            // Get the subdirectories for the specified directory.
            var sourceDirInfo = new global::System.IO.DirectoryInfo(sourceDirName);
            if (!sourceDirInfo.Exists)
            {
                return;
            }

            // Subdirectories are listed before anything is created or copied, so a destination
            // created inside the source during this call is not walked again.
            var dirs = sourceDirInfo.GetDirectories();
            // If the destination directory doesn't exist, create it.
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            // Get the files in the directory and copy them to the new location.
            foreach (var sourceFileInfo in sourceDirInfo.GetFiles())
            {
                var destFileName = Path.Combine(destDirName, sourceFileInfo.Name);
                if (file.Exists(destFileName))
                    continue;

                // With overwrite false, CopyTo throws if a file appears at the destination between
                // the existence check and the copy.
                sourceFileInfo.CopyTo(destFileName, false);
            }

            foreach (var subDir in dirs)
            {
                var newDestinationDir = Path.Combine(destDirName, subDir.Name);
                CopyDirectory(subDir.FullName, newDestinationDir);
            }
        }

        /// <summary>
        /// Walks the tree through CollectAllFiles, which records each failure instead of throwing.
        /// It returns whatever files could be listed, and the failures come back through the out
        /// parameter as one AggregateException, or null when there were none.
        /// </summary>
        public List<string> GetFilesRecursively(string rootPath, IEnumerable<string> ignorePaths,
            out AggregateException exception)
        {
            var allFiles = new List<string>();
            var exceptions = new List<Exception>();

            CollectAllFiles(rootPath, allFiles, exceptions);

            if (ignorePaths != null && ignorePaths.Any())
            {
                // Ignore paths are made absolute and matched as case-insensitive string prefixes,
                // so ignoring C:\x also drops files under C:\x2. The Select is deferred, so
                // GetFullPath runs again for every file checked.
                var fullIgnorePaths = ignorePaths.Select(ip => Path.GetFullPath(ip));

                allFiles = allFiles
                    .Where(x => !fullIgnorePaths.Any(fip => x.StartsWith(fip, StringComparison.InvariantCultureIgnoreCase)))
                    .ToList();
            }

            exception = exceptions.Any() ? new AggregateException(exceptions) : null;

            return allFiles;
        }

        /// <summary>
        /// Any exception from the plain delete, including one that left the tree partly removed,
        /// triggers the fallback, which works on whatever is left.
        /// </summary>
        public void DeleteDirectoryRecursively(string rootPath, IEnumerable<string> ignorePaths = null)
        {
            try
            {
                DeleteAllFromDirectory(rootPath, ignorePaths);
            }
            catch
            {
                DeleteDirectoryWithReadonlyFiles(rootPath, ignorePaths);
            }
        }

        private void CollectAllFiles(string path, List<string> files, List<Exception> exceptions)
        {
            try
            {
                // Each listing has its own try, so failing to read a directory's files still lets
                // its subdirectories be walked, and a failed directory listing loses only that
                // subtree.
                files.AddRange(directory.GetFiles(path, "*"));
            }
            catch (Exception ex)
            {
                exceptions.Add(ex);
            }

            try
            {
                directory.GetDirectories(path, "*").ToList().ForEach(dir => CollectAllFiles(dir, files, exceptions));
            }
            catch (Exception ex)
            {
                exceptions.Add(ex);
            }
        }

        /// <summary>
        /// With no ignore paths, the whole tree, root included, is removed in one recursive delete.
        /// Otherwise the root is kept and only the directories and files under it that are not
        /// ignored are deleted.
        /// </summary>
        private void DeleteAllFromDirectory(string rootPath, IEnumerable<string> ignorePaths)
        {
            var fullRootPath = Path.GetFullPath(rootPath);

            if (ignorePaths == null || !ignorePaths.Any())
            {
                directory.Delete(fullRootPath, true);

                return;
            }

            // Directories are deleted first, each with its contents, and existence is rechecked
            // because an earlier recursive delete may already have removed a nested one. The file
            // list is taken afterwards, so it holds only files left in the surviving directories.
            GetDirectoriesToDelete(fullRootPath, ignorePaths).ForEach(x =>
            {
                if (directory.Exists(x))
                {
                    directory.Delete(x, true);
                }
            });

            GetFilesToDelete(fullRootPath, ignorePaths).ForEach(x =>
            {
                if (file.Exists(x))
                {
                    file.Delete(x);
                }
            });
        }

        /// <summary>
        /// A directory is spared when it lies under an ignore path or is an ancestor of one, so the
        /// chain of directories leading to an ignored item survives. These ignore paths are
        /// compared as given, without GetFullPath.
        /// </summary>
        private List<string> GetDirectoriesToDelete(string rootPath, IEnumerable<string> ignorePaths)
        {
            return directory.GetDirectories(rootPath, "*", SearchOption.AllDirectories)
                .Where(dir =>
                    !ignorePaths.Any(ip =>
                        ip.StartsWith(dir, StringComparison.InvariantCultureIgnoreCase)
                        || dir.StartsWith(ip, StringComparison.InvariantCultureIgnoreCase))
                )
                .ToList();
        }

        /// <summary>
        /// A file is skipped only when it lies under an ignore path, using the same
        /// case-insensitive prefix test.
        /// </summary>
        private List<string> GetFilesToDelete(string rootPath, IEnumerable<string> ignorePaths)
        {
            return directory.GetFiles(rootPath, "*", SearchOption.AllDirectories)
                .Where(f => !ignorePaths.Any(ip => f.StartsWith(ip, StringComparison.InvariantCultureIgnoreCase)))
                .ToList();
        }

        /// <summary>
        /// Clears the attributes of each listed file and deletes it, then reruns the normal delete
        /// to remove directories. If any listing, file or directory step failed, it throws one
        /// AggregateException holding every failure.
        /// </summary>
        private void DeleteDirectoryWithReadonlyFiles(string rootPath, IEnumerable<string> ignorePaths)
        {
            var exceptions = new List<Exception>();
            AggregateException ex;
            var all = this.GetFilesRecursively(rootPath, ignorePaths, out ex);

            if (ex != null)
            {
                exceptions.AddRange(ex.InnerExceptions);
            }

            foreach (var path in all)
            {
                try
                {
                    if (file.Exists(path))
                    {
                        // Setting Normal clears the read-only attribute, which would otherwise
                        // make the delete fail.
                        file.SetAttributes(path, global::System.IO.FileAttributes.Normal);
                        file.Delete(path);
                    }
                }
                catch (Exception pathEx)
                {
                    exceptions.Add(pathEx);
                }
            }

            try
            {
                DeleteAllFromDirectory(rootPath, ignorePaths);
            }
            catch (Exception dirEx)
            {
                exceptions.Add(dirEx);
            }

            if (exceptions.Any())
            {
                throw new AggregateException(exceptions);
            }
        }
    }
}
