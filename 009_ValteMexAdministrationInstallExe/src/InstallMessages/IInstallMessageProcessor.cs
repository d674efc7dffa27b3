using System;
using System.Collections.Generic;
using Microsoft.Deployment.WindowsInstaller;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.InstallExecutor.Executors;
using ValteMex.Administration.InstallExecutor.InstallMessages;

namespace ValteMex.Administration.InstallExecutor.InstallMessages
{
    public interface IInstallMessageProcessor
    {
        bool Cancel { get; set; }

        MessageResult ProcessMessages(InstallMessage messageType, Record messageRecord, MessageButtons buttons, MessageIcon icon, MessageDefaultButton defaultButton);

        event Action OnRebootRequiredMessageAppeared;
    }
}
