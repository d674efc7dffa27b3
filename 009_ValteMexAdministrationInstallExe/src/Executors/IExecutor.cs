using System;
using System.Reactive.Subjects;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.InstallExecutor.Executors
{
    public interface IExecutor
    {
        Guid GetId();

        InstallChainItem Item { get; }

        IConnectableObservable<InstallExecutorMessage> Execute();

        void Abort();
    }
}
