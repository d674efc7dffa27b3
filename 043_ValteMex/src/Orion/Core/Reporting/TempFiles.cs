/*
 * Manages a scratch folder of captured report files, each named by a Guid in "N" format. A file
 * being written ends in ".inprogress.htm", and a finished file ends in ".htm". Init prepares the
 * folder at startup. NewFile only issues a new Guid. GetFilterStream wraps an output stream in a
 * CaptureFilter that writes to the in-progress name. Its callback renames that file by dropping
 * the ".inprogress" marker, and GetDetails reports which of the two files exists for an id.
 */
using System;
using System.IO;
using System.Linq;

using ValteMex.Logging;
using ValteMex.Orion.Core.Reporting.Utils;

namespace ValteMex.Orion.Core.Reporting
{
    public static class TempFiles
    {
        private static Log _log = new Log();
        private const string TempFileExtension = ".htm";
        private const string TempFileInProgress = ".inprogress";

        public static void Init()
        {
            // An existing folder is emptied of every "*.htm" file. In-progress files end in ".htm"
            // too, so they are deleted as well.
            var dir = ReportScratchFolder;
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
                return;
            }

            var files = Directory.GetFiles(dir, "*" + TempFiles.TempFileExtension).ToArray();
            foreach (var file in files)
            {
                // A file that cannot be deleted throws out of Init; ReportingRepository.Begin logs
                // that error.
                File.Delete(file);
            }
        }

        public static System.Guid NewFile()
        {
            // No file is created here; the id only names files that GetFilterStream creates later.
            return System.Guid.NewGuid();
        }

        public static Details GetDetails(System.Guid fileid)
        {
            var details = new Details();

            // The "N" format gives 32 hex digits with no hyphens, so the id makes a plain file
            // name.
            var stubPath = Path.Combine(ReportScratchFolder, fileid.ToString("N"));

            var fullpath = stubPath + TempFiles.TempFileExtension;
            // The finished name is checked first, so if both files exist the finished one is
            // reported.
            if (File.Exists(fullpath))
            {
                details.IsInProgress = false;
                details.Exists = true;
                details.FullPath = fullpath;
            }
            else
            {
                fullpath = stubPath + TempFiles.TempFileInProgress + TempFileExtension;
                if (File.Exists(fullpath))
                {
                    details.IsInProgress = true;
                    details.Exists = true;
                    details.FullPath = fullpath;
                }
            }

            if (details.Exists)
            {
                // Started is the file's creation time in local time; it stays default when neither
                // file exists.
                details.Started = File.GetCreationTime(details.FullPath);
            }


            return details;
        }

        private static string ReportScratchFolder
        {
            get
            {
                // The folder lives under the machine-wide application data folder, shared by every
                // user on the machine.
                return Path.Combine(
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"ValteMex\Orion"),
                    "reporting.tempfiles");
            }
        }

        public class Details
        {
            public DateTime Started { get; set; }
            public bool IsInProgress { get; set; }
            public bool Exists { get; set; }
            public string FullPath { get; set; }
        }

        public static Stream GetFilterStream(Stream outputStream, System.Guid fileid, string jsonPayload)
        {
            var stubPath = Path.Combine(ReportScratchFolder, fileid.ToString("N"));
            var fullpath = stubPath + TempFiles.TempFileExtension;
            // Returns null when any file already exists for this id, finished or in progress, so
            // each id is captured only once.
            if (File.Exists(fullpath)) return null;

            fullpath = stubPath + TempFiles.TempFileInProgress + TempFileExtension;
            if (File.Exists(fullpath)) return null;

            Action<string> done = (filename) =>
            {
                if (!File.Exists(filename))
                {
                    _log.ErrorFormat("File [{0}] does not exist! Nothing to rename.", filename);
                    return;
                }

                // Removing ".inprogress" turns "<id>.inprogress.htm" into "<id>.htm", the name
                // GetDetails treats as finished.
                var newFilename = filename.Replace(TempFiles.TempFileInProgress, String.Empty);
                try
                {
                    // File.Move throws if the target already exists; the error is logged and the
                    // in-progress file keeps its name.
                    File.Move(filename, newFilename);
                }
                catch (Exception ex)
                {

                    _log.Error($"Failed to rename [{filename}] to [{newFilename}]!", ex);
                }

            };

            var jsonFilename = fullpath;
            // The capture filter gets the caller's output stream, the JSON payload, the
            // in-progress file name and the rename callback.
            return new CaptureFilter(outputStream, jsonPayload, jsonFilename, done);
        }
    }

}
