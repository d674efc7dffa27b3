/*
 * Outcome of asking one source for the ActiveDiagnostics file: a status, plus the file location
 * and version on success only. The setters are private, so instances come only from the three
 * factory methods. Failed and old-version results leave both path and version null, which callers
 * must check the status for before reading them.
 */
using System;

namespace ValteMex.Administration.ActiveDiagnosticsManager.ActiveDiagnosticsFileProviders
{
    public class ActiveDiagnosticsGetFileResult
    {
        public ActiveDiagnosticsGetFileStatus Status { get; private set; }

        public Uri FilePath { get; private set; }

        public Version FileVersion { get; private set; }

        public static ActiveDiagnosticsGetFileResult CreateFailed()
        {
            return new ActiveDiagnosticsGetFileResult { Status = ActiveDiagnosticsGetFileStatus.Failed };
        }

        public static ActiveDiagnosticsGetFileResult CreateOldVersion()
        {
            return new ActiveDiagnosticsGetFileResult { Status = ActiveDiagnosticsGetFileStatus.OldVersion };
        }

        public static ActiveDiagnosticsGetFileResult CreateSucceded(Uri filePath, Version version)
        {
            return new ActiveDiagnosticsGetFileResult { Status = ActiveDiagnosticsGetFileStatus.Succeded, FileVersion = version, FilePath = filePath };
        }
    }
}
