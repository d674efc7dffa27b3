using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session.Executors;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Common.Recovery;
using ValteMex.Administration.Common.Utils.Extensions;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ServiceManager;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.Download;
using ValteMex.Administration.InstallExecutor.Executors.Uninstall;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Helpers;
using ValteMex.Administration.Utils.Registry;
using ValteMex.Administration.Utils.System;
using ValteMex.Administration.WindowsServices;
using SystemInterface.Diagnostics;
using SystemInterface.IO;

namespace ValteMex.Administration.InstallExecutor.Executors
{
    public interface IExecutorFactory
    {
        IExecutor CreateServiceManagerExecutor(ServiceOperation operation);

        IExecutor CreateEventLogServiceRestartExecutor();

        IExecutor CreateServiceCleanupExecutor();

        IExecutor CreateSwAppProcessKillerExecutor();

        IExecutor CreateServerCertificateUpgradeExecutor();

        IExecutor CreateServiceDisablerExecutor();

        IExecutor? CreateDownloadExecutorOrNull(InstallChainItem installChainItem);

        IExecutor CreateExecutableInstallerExecutor(InstallChainItem item);

        IExecutor CreateMsiUninstallExecutor(InstallChainItem item);

        IExecutor CreateMsiExecutor(InstallChainItem item);

        IExecutor CreateMspExecutor(InstallChainItem item);

        IExecutor CreateScriptExecutor(InstallChainItem item);

        IExecutor CreateBundleExecutor(InstallChainItem item);

        IExecutor CreateBetaFileExecutor();

        IExecutor CreateHaRegistryExecutor();

        IExecutor CreateOpkgInstaller(InstallChainItem item);

        IExecutor CreateFalconInstallerExecutor(InstallChainItem item);

        IExecutor CreateRecoveryDataWriterExecutor(IEnumerable<InstallChainItem> installChain);

        IExecutor CreateRegistryLeftoversCleanerExecutor(bool legacyOrion);

        IExecutor CreateDataLeftoversCleanerExecutor(bool legacyOrion);

        IExecutor CreateWebsiteUninstallExecutor();

        IExecutor CreateDbCleanupExecutor();

        IExecutor CreateWindowsServiceUninstallExecutor();

        IExecutor CreateInstallersFolderCleanUpExecutor(IEnumerable<InstallChainItem> installChain);

        IExecutor CreateInstalledFeaturesPersistenceExecutor();

        IExecutor CreateSbomCopyExecutor(InstallChainItem installChainItem);

        IExecutor CreateVspStopExecutor();

        IExecutor CreateVspStartExecutor();
    }
}
