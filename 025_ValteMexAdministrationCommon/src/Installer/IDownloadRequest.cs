/*
 * Disposable download job contract. Callers start it, may cancel it, and block in
 * WaitForCompletion for the result, while progress can be read along the way.
 */
using ValteMex.Administration.Common.ObjectModel;
using System;

namespace ValteMex.Administration.Common.Installer
{
    public interface IDownloadRequest : IDisposable
    {
        Contract.Progress DownloadProgress { get; }
        void Start();
        void Cancel();
        DownloadResult WaitForCompletion();
    }
}
