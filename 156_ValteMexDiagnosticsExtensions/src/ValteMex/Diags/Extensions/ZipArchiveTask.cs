/*
 * Writes files and already open streams into one shared ZipArchive, and creates a directory entry
 * once for each distinct parent path. Both AddFile overloads open the file and hand it to
 * AddStreamToZip, while AddStream hands over a caller's stream. When the task demands unique
 * files, the three-argument AddFile first records the entry name in a caller-supplied concurrent
 * dictionary. Entry creation and copying run under a lock on the archive, with progress reported
 * before and after each copy. Most I/O failures are logged rather than thrown, but argument checks
 * throw to the caller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using Microsoft.Extensions.Logging;
using ValteMex.Diags.Extensions.Common;

namespace ValteMex.Diags.Extensions
{
    internal class ZipArchiveTask : ZipArchiveBase, IZipArchive
    {
        private readonly ZipArchive targetZipArchive;
        private static readonly ILogger log = ValteMex.Pluggability.IoC.Installer.GetLogger<ZipArchiveTask>();

        /// <summary>
        /// Directory prefixes, each ending in the separator, that already have an entry in this
        /// archive, so a prefix shared by many files yields a single directory entry.
        /// </summary>
        private readonly HashSet<string> directories = new HashSet<string>();

        public ZipArchiveTask(ZipArchive targetZipArchive, ITask task)
            :
            base(task)
        {
            this.targetZipArchive = targetZipArchive ?? throw new ArgumentNullException(nameof(targetZipArchive));
        }

        public void AddFile(string filePath, string zipEntryName)
        {
            try
            {
                // FileShare.ReadWrite lets the file be read while another process still has it
                // open for writing.
                using (var inputStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    AddStreamToZip(inputStream, zipEntryName, File.GetLastWriteTime(filePath));
                }
            }
            catch (IOException exception)
            {
                // Missing files and other IOException subclasses are logged and the file is
                // skipped; other exception types propagate to the caller.
                log.LogError($"Unable to add {filePath} to the zip file. Error: {exception}");
            }
        }

        /// <summary>
        /// Add this file to the zip archive unless the task requires unique files
        /// and an entry with the same name has already been added.
        /// </summary>
        public void AddFile(string filePath, string zipEntryName, IDictionary<string, string> duplicatesWatcher)
        {
            try
            {
                // The dictionary is touched only for unique-file tasks. The first call for a name
                // such as "a\\b.txt" adds it and proceeds; any later call with the same name is
                // skipped.
                if (task.IsUniqueFileTask && !CanAddFileToZip(zipEntryName, duplicatesWatcher))
                {
                    log.LogInformation("Duplicate file " + zipEntryName + ". Passing over it...");
                    return;
                }
            }
            catch (IOException exception)
            {
                log.LogError($"Unable to determine duplicate file. Error: {exception}");
            }

            // This is also reached when the duplicate check failed with an IOException, so the
            // file is still added.
            AddFile(filePath, zipEntryName);
        }

        /// <summary>
        /// Copies the given stream into the zip archive. Expects an already open stream!
        /// </summary>
        /// <param name="source">
        /// the stream of output of command.
        /// pay attention that the stream should be already open.
        /// </param>
        /// <param name="zipEntryName"></param>
        public void AddStream(Stream source, string zipEntryName)
        {
            AddStreamToZip(source, zipEntryName, DateTime.Now);
        }

        private void AddStreamToZip(Stream source, string zipEntryName, DateTime dateTime)
        {
            var fileName = Path.GetFileName(zipEntryName);
            // Path.GetFileName returns null only for a null path, so a null entry name is rejected
            // here.
            if (fileName == null)
            {
                throw new ArgumentException("filename==null", nameof(zipEntryName));
            }

            // On Windows, "logs\\app.txt" gives fileName "app.txt" and dirName "logs\\". A bare
            // "app.txt" gives an empty dirName, and no directory entry is made.
            var dirName = zipEntryName.Substring(0, zipEntryName.Length - fileName.Length);
            // The trailing separator makes the created entry name denote a directory and keeps the
            // keys in the directories set uniform.
            if (!string.IsNullOrEmpty(dirName) &&
                !dirName.EndsWith(Path.DirectorySeparatorChar.ToString(CultureInfo.InvariantCulture)))
            {
                dirName += Path.DirectorySeparatorChar.ToString(CultureInfo.InvariantCulture);
            }

            try
            {
                // Locking for multiple threads!!
                if (!string.IsNullOrEmpty(dirName) && !directories.Contains(dirName))
                {
                    directories.Add(dirName);

                    lock (targetZipArchive)
                    {
                        log.LogDebug("Adding directory " + dirName + " to the zip file.");
                        // Directory entries are stamped with the current time.
                        targetZipArchive.CreateEntry(dirName).LastWriteTime = DateTime.Now;
                    }
                }
            }
            catch (IOException exception)
            {
                log.LogError($"Unable to add dir {dirName} to the zip file. Error: {exception}");
            }
            catch (Exception exception)
            {
                log.LogError($"Unable to add dir {dirName} to the zip file. Error: {exception}");
            }

            try
            {
                // Locking for multiple threads!!
                lock (targetZipArchive)
                {
                    //Update current copying file in progress
                    OnEngineRunStoringStatusChanged(zipEntryName);

                    // Length is only available on seekable streams, so others are logged with "?".
                    var length = source.CanSeek ? source.Length.ToString() : "?";
                    log.LogDebug("Adding " + zipEntryName + " (" + length + " bytes) to the zip file.");

                    // A ZipArchive in create mode allows one open entry stream at a time.
                    // Disposing the entry stream inside the lock therefore finishes the entry
                    // before another thread can start one.
                    using (var destination = targetZipArchive.CreateEntry(zipEntryName, CompressionLevel.Optimal).Open())
                    {
                        // Copies from the source's current position to its end. The source is not
                        // disposed here, so the caller keeps ownership of it.
                        source.CopyTo(destination);
                    }

                    //Update current copying file to be empty (means we are done with that file copy)
                    OnEngineRunStoringStatusChanged(string.Empty);
                }
            }
            catch (IOException exception)
            {
                log.LogError($"Unable to add {zipEntryName} to the zip file. Error: {exception}");
            }
            catch (Exception exception)
            {
                log.LogError($"Unable to add {zipEntryName} to the zip file. Error: {exception}");
            }
        }

        /// <summary>
        /// Add respective file to collection of all added files to avoid their duplication in final .zip
        /// </summary>
        /// <param name="zipEntryName"></param>
        /// <param name="duplicatesWatcher"></param>
        /// <returns></returns>
        private bool CanAddFileToZip(string zipEntryName, IDictionary<string, string> duplicatesWatcher)
        {
            if (string.IsNullOrWhiteSpace(zipEntryName))
                throw new ArgumentException("Parameter can't be null or empty!", nameof(zipEntryName));
            // Any other IDictionary implementation throws an ArgumentException, which the caller's
            // IOException handler does not catch.
            if (!(duplicatesWatcher is System.Collections.Concurrent.ConcurrentDictionary<string, string> watcher))
                throw new ArgumentException($"Parameter should be thread safe!", nameof(duplicatesWatcher));

            // TryAdd is atomic, so among concurrent callers with the same name only one gets true.
            // The stored value is just this type's name.
            return watcher.TryAdd(zipEntryName, GetType().ToString());
        }
    }
}
