/*
 * Carries the outcome of a finished download: whether it was cancelled, and the error, if any,
 * that ended it.
 */
using System;

namespace ValteMex.Administration.Downloader;

public class DownloadFinishEventArgs
{
    public bool Cancelled { get; private set; }

    public Exception? Error { get; private set; }

    public DownloadFinishEventArgs(bool cancelled, Exception? error)
    {
        this.Cancelled = cancelled;
        this.Error = error;
    }
}
