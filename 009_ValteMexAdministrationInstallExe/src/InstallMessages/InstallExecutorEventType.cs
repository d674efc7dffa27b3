namespace ValteMex.Administration.InstallExecutor.InstallMessages
{
    /// <summary>
    /// Kind of a message that an install step reports.
    /// </summary>
    public enum InstallExecutorEventType
    {
        Info,
        Progress,
        Warning,
        Error,
        Fatal,
        FatalExit,
        FilesInUse,
        OutOfDiskSpace,
        RebootRequired,
        Abort,
        Terminate,
        Success,
        FileDownloadStopped,
    }
}
