using System;
using System.ComponentModel;
using System.Net;

namespace ValteMex.Diagnostics.SendDiagnostics
{
    /// <summary>
    /// Uploads diagnostics files to the support file drop, reporting progress and asking whether
    /// to cancel.
    /// </summary>
    public interface IUploadClient
    {
        event ProgressChangedEventHandler OnUploadProgressUpdate;
        event EventHandler<CancelEventArgs> CheckCancel;
        WebExceptionStatus UploadFile(string pathToFile);
        WebExceptionStatus UploadFiles(string[] pathsToFiles);
    }
}
