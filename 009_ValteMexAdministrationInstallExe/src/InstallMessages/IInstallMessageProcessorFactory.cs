using System;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.InstallExecutor.Executors;

namespace ValteMex.Administration.InstallExecutor.InstallMessages
{
    public interface IInstallMessageProcessorFactory
    {
        IInstallMessageProcessor CreateProcessor(IInstallMessageNotifier messageNotifier, InstallProgressCounter progressCounter, IOipHandler oipHandler, InstallChainItem item);
    }
}
