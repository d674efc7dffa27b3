using System;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.InstallExecutor.InstallMessages;

namespace ValteMex.Administration.InstallExecutor.InstallMessages
{
    public interface IInstallMessageNotifierFactory
    {
        IInstallMessageNotifier CreateNotifier(InstallExecutorType executorType, IObserver<InstallExecutorMessage> observer);
    }
}
