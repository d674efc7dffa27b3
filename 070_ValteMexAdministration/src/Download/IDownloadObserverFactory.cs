/*
 * Returns an observer of executor messages for one executor id and the total executor count.
 */
using System;
using ValteMex.Administration.InstallExecutor.InstallMessages;

namespace ValteMex.Administration.Download
{
    public interface IDownloadObserverFactory
    {
        IObserver<InstallExecutorMessage> GetObserver(Guid executorId, int executorsCount);
    }
}
