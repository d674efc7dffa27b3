/*
 * Places an Opkg package into the package repository under the current Orion install path, after
 * checking the downloaded file's checksum. The constructor resolves the local download path and
 * its file name once. Execute returns a published observable only for Opkg items, and its
 * subscription runs the checksum check and copy synchronously on the thread that connects it,
 * since no scheduler is applied. The copy and Abort, which deletes the placed package, both get
 * their target from GetOrionPackageDestination, which refreshes the Orion configuration and
 * creates the repository directory when needed.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.ReleaseManagement.Model;
using System.IO;
using ValteMex.Administration.Common.Utils.Extensions;
using SystemInterface.IO;

namespace ValteMex.Administration.InstallExecutor.Executors
{

    class OpkgInstaller : IExecutor
    {
        /// <summary>
        /// Relative to the Orion install path; the trailing separator lets Path.Combine append the
        /// package file name directly.
        /// </summary>
        private const string OrionPackageRepositoryRelativePath = @"Packaging\Repository\";

        private readonly IInstallationSession installationSession;
        /// <summary>
        /// Generated once per instance, so GetId returns the same value for the executor's whole
        /// lifetime.
        /// </summary>
        private readonly Guid executorId;
        private readonly ILogger log;
        private readonly string localFilePath;
        private readonly string fileName;
        private readonly IFile file;
        private readonly IDirectory directory;
        private readonly IInstallMessageNotifierFactory messageNotifierFactory;
        private readonly IInstallerPathsProvider installerPathsProvider;
        private readonly IChecksumVerifier checksumVerifier;

        public InstallChainItem Item { get; private set; }

        public Guid GetId()
        {
            return executorId;
        }

        public OpkgInstaller(
            IFile file,
            IDirectory directory,
            IInstallMessageNotifierFactory messageNotifierFactory,
            IInstallerPathsProvider installerPathsProvider,
            IChecksumVerifier checksumVerifier,
            IInstallationSession installationSession,
            InstallChainItem installChainItem,
            Func<Type, ILogger> loggerFactory)

        {
            Require.NotNull(file, "file");
            Require.NotNull(directory, "directory");
            Require.NotNull(loggerFactory, "loggerFactory");
            Require.NotNull(installChainItem, "installChainItem");
            Require.NotNull(installationSession, "installationSession");
            Require.NotNull(installerPathsProvider, "installerPathsProvider");
            Require.NotNull(messageNotifierFactory, "messageNotifierFactory");
            Require.NotNull(checksumVerifier, "checksumVerifier");

            Item = installChainItem;
            this.file = file;
            this.directory = directory;
            this.messageNotifierFactory = messageNotifierFactory;
            this.installerPathsProvider = installerPathsProvider;
            this.checksumVerifier = checksumVerifier;

            this.installationSession = installationSession;

            executorId = Guid.NewGuid();

            log = loggerFactory(GetType());
            localFilePath = installerPathsProvider.TransformToLocalInstallersPath(Item.ToDownloadResource());
            fileName = Path.GetFileName(localFilePath);
            // A local path without a file name part, such as one ending in a separator, would make
            // the repository target a directory, so construction fails early with
            // InvalidOperationException.
            if (string.IsNullOrWhiteSpace(fileName))
                throw new InvalidOperationException(
                    "Cannot get filename from InstallerRepository: " + Item.InstallerRepository?.ToString());
        }

        public void Abort()
        {
            // Abort deletes any file of this name in the repository, whether or not this executor
            // copied it; resolving the target also refreshes the configuration and may create the
            // repository directory.
            var target = GetOrionPackageDestination();
            if (file.Exists(target))
            {
                file.Delete(target);
            }
        }

        public IConnectableObservable<InstallExecutorMessage> Execute()
        {
            // Items of any other resource type get null instead of an observable, so callers must
            // check the result before connecting it.
            if (Item.ResourceType != ResourceType.Opkg)
                return null;

            return Observable.Create<InstallExecutorMessage>(
                observer =>
                {
                    // The notifier is created with the ExeExecutor executor type.
                    var messageNotifier = messageNotifierFactory.CreateNotifier(InstallExecutorType.ExeExecutor, observer);

                    if (checksumVerifier.IsChecksumCorrect(localFilePath, Item.InstallerChecksum))
                    {
                        log.Debug(
                            string.Format("Checksum verification succeed for product {0}, file: '{1}'. The execution continues.", Item.ProductName, localFilePath));
                        InstallOpkgPackage();
                    }
                    else
                    {
                        log.Warn(
                            string.Format("Checksum verification failed for product {0}, file: '{1}'. The execution will fail. Re-try needed.", Item.ProductName,
                                localFilePath));
                        // A checksum mismatch sends an execution-failed message with the local
                        // path and code 0, and the stream still completes normally.
                        messageNotifier.SendExectutionFailedMessage(localFilePath, 0);
                    }

                    observer.OnCompleted();
                    return Disposable.Create(() => log.Debug("OpkgInstaller executor has unsubscribed"));
                }
            ).Publish();
        }

        private void InstallOpkgPackage()
        {
            var target = GetOrionPackageDestination();
            // The copy overwrites an existing package of the same name in the repository.
            file.Copy(localFilePath, target, true);
        }

        private string GetOrionPackageDestination()
        {
            ICurrentOrionConfiguration orionConfig = installationSession.CurrentOrionConfiguration;
            // Refresh runs before InstallPath is read on every lookup; for example, install path
            // C:\Orion gives the target C:\Orion\Packaging\Repository\ followed by the package
            // file name.
            orionConfig.Refresh();

            string orionPackageRepository = Path.Combine(orionConfig.InstallPath, OrionPackageRepositoryRelativePath);
            if (!directory.Exists(orionPackageRepository))
            {
                log.Debug("Package repository does not exist in " + orionPackageRepository + ". Creating.");
                directory.CreateDirectory(orionPackageRepository);
            }

            string target = Path.Combine(orionPackageRepository, fileName);
            return target;
        }
    }
}
