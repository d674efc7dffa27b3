using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.InstallExecutor.InstallMessages;

namespace ValteMex.Administration.InstallExecutor.InstallMessages
{
    public interface IInstallMessageNotifier
    {
        void SendInstallMessage(InstallExecutorEventType messageType, string message, Dictionary<string, object> arguments = null);

        void SendProgressMessage(int progressPercent, string message, string downloadSpeed = null);

        void SendInstallationSuccessMessage(InstallChainItem item);

        void SendInstallationStartMessage(InstallChainItem item);

        void SendProgressMessage(int progressPercent, InstallChainItem item);

        void SendInstallationFailedMessage(InstallChainItem item, Exception ex = null);

        void SendExectutionFailedMessage(string localFilePath, int ExitCode);

        void SendAbortMessageAndFinish(InstallChainItem item);

        void SendRebootRequiredMessage();
    }
}
