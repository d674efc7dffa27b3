/*
 * Removes leftover data directories after an uninstall on a background scheduler and reports
 * problems as error messages to the observer instead of failing the sequence. Subscribing to the
 * published observable runs ExecuteDataCleanup in three steps. It first collects the directories
 * that exist: the install path, four subfolders of the common program files path and that folder
 * itself, and, unless legacyOrion is set, several application-data folders. It then logs the full
 * list of files about to go and sends it to OIP, leaving out paths the exceptions provider marks
 * to ignore. Finally it deletes each directory recursively with the same exclusions and reports
 * any files that are still present. Nothing runs until the connectable observable is connected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Text;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Utils.System;
using SystemInterface.IO;


namespace ValteMex.Administration.InstallExecutor.Executors.Uninstall
{
    internal class DataLeftoversCleanerExecutor : ExecutorBase
    {
        private readonly ILogger log;
        private readonly IScheduler rxScheduler;
        private readonly IDirectory directory;
        private readonly IInstallerPathsProvider installerPathsProvider;
        private readonly ICurrentOrionConfiguration currentOrionConfiguration;
        private readonly IFileHelper fileHelper;
        private readonly IOipHandler oipHandler;
        private readonly IConsoleWrapper consoleWrapper;
        private readonly IUninstallationExceptionsProvider exceptionsProvider;
        /// <summary>
        /// When true, the application-data folders are not added to the cleanup list, and the flag
        /// is also passed to the exceptions provider when it chooses which paths to keep.
        /// </summary>
        private readonly bool legacyOrion;


        public DataLeftoversCleanerExecutor(
            ITranslator translator,
            Func<Type, ILogger> loggerFactory,
            IScheduler rxScheduler,
            IDirectory directory,
            IInstallerPathsProvider installerPathsProvider,
            ICurrentOrionConfiguration currentOrionConfiguration,
            IFileHelper fileHelper,
            IOipHandler oipHandler,
            IConsoleWrapper consoleWrapper,
            IUninstallationExceptionsProvider exceptionsProvider,
            bool legacyOrion)
            : base(translator)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(rxScheduler, nameof(rxScheduler));
            Require.NotNull(directory, nameof(directory));
            Require.NotNull(installerPathsProvider, nameof(installerPathsProvider));
            Require.NotNull(currentOrionConfiguration, nameof(currentOrionConfiguration));
            Require.NotNull(fileHelper, nameof(fileHelper));
            Require.NotNull(oipHandler, nameof(oipHandler));
            Require.NotNull(consoleWrapper, nameof(consoleWrapper));
            Require.NotNull(exceptionsProvider, nameof(exceptionsProvider));

            // The logger is created for the runtime type, so log entries carry this executor's
            // type name.
            log = loggerFactory(GetType());
            this.rxScheduler = rxScheduler;
            this.directory = directory;
            this.installerPathsProvider = installerPathsProvider;
            this.currentOrionConfiguration = currentOrionConfiguration;
            this.fileHelper = fileHelper;
            this.oipHandler = oipHandler;
            this.consoleWrapper = consoleWrapper;
            this.exceptionsProvider = exceptionsProvider;
            this.legacyOrion = legacyOrion;
        }


        /// <summary>
        /// The cleanup runs synchronously inside the subscribe callback on rxScheduler. OnCompleted
        /// follows in every case because failures are sent through OnNext, never OnError. The
        /// returned disposable only logs, so disposing it cannot stop a cleanup that is already
        /// running.
        /// </summary>
        public override IConnectableObservable<InstallExecutorMessage> Execute()
        {
            return Observable
                .Create<InstallExecutorMessage>(observer =>
                {
                    ExecuteDataCleanup(observer);
                    observer.OnCompleted();
                    return System.Reactive.Disposables.Disposable.Create(
                        () => { log.Debug("Orion data leftovers cleaner executor has unsubscribed"); });
                })
                .SubscribeOn(rxScheduler)
                .Publish();
        }


        /// <summary>
        /// Left empty, so a cleanup that has started cannot be interrupted.
        /// </summary>
        public override void Abort()
        {
        }


        private void ExecuteDataCleanup(IObserver<InstallExecutorMessage> observer)
        {
            log.Info("Data Cleanup started.");
            // The list is computed once and shared by the logging and deletion steps, so the files
            // reported in advance come from the same directories that are then deleted.
            var directoriesToCleanup = GetDirectoriesToCleanup();

            LogCleanupFiles(directoriesToCleanup);

            RemoveFiles(directoriesToCleanup, observer);

            log.Info("Data Cleanup completed.");
        }
        
        /// <summary>
        /// Each directory is handled on its own. A failure is logged, sent to the observer and the
        /// loop continues. Whatever remains afterwards is collected into survivedFiles and reported
        /// once at the end.
        /// </summary>
        private void RemoveFiles(List<string> directoriesToCleanup, IObserver<InstallExecutorMessage> observer) 
        {
            var survivedFiles = new List<string>();

            directoriesToCleanup.ForEach(path =>
            {
                log.Info($"Removing '{path}' directory.");

                // The same exclusion set is used both for deletion and for the survivor scan, so
                // files that were deliberately kept are not reported as left behind.
                var pathsToExclude = exceptionsProvider.GetPathsToIgnore(path, legacyOrion).ToArrayIfNeeded();

                try
                {
                    fileHelper.DeleteDirectoryRecursively(path, pathsToExclude);
                }
                catch (AggregateException e)
                {
                    log.Error($"Error during deleting files from '{path}' directory, because of following errors:");
                    e.InnerExceptions.ForEach(x => { log.Error($"Error: {x}"); });
                    
                    observer.OnNext(new InstallExecutorMessage
                    {
                        EventType = InstallExecutorEventType.Error,
                        Message = translator.Translate("Error during deleting files from ") + path + "." + e.InnerExceptions.FirstOrDefault()?.Message
                    });
                }
                catch (Exception ex)
                {
                    log.Error($"Error during deleting files from '{path}' directory. Error: {ex}");
                    
                    observer.OnNext(new InstallExecutorMessage
                    {
                        EventType = InstallExecutorEventType.Error,
                        Message = translator.Translate("Error during deleting files from ") + path + "." + ex.Message
                    });
                }
                // The directory can remain because of excluded paths or failed deletions. It is
                // scanned only when it still exists, so a fully removed path produces no
                // enumeration error.
                if (directory.Exists(path))
                {
                   survivedFiles.AddRange(GetFilesRecursively(path, pathsToExclude, observer));
                }

            });

            if (survivedFiles.Any())
            {
                var survivedFilesLogMessage = new StringBuilder();
                survivedFilesLogMessage.AppendLine("Following files were not deleted, please review logs for details:");
                survivedFiles.ForEach(x => { survivedFilesLogMessage.AppendLine(x); });
                // All surviving files are sent as one multi-line OIP event under the
                // uninstallation header.
                oipHandler.SendEvent(OipStrings.UninstallationHeader, survivedFilesLogMessage.ToString());

                // Any exception from the console write is swallowed, so echoing the report can
                // never end the cleanup.
                try
                {
                    consoleWrapper.WriteLine(survivedFilesLogMessage.ToString());
                }
                catch
                {
                    // ignored
                }
            }

            log.Info("Orion data files has been removed.");
        }

        /// <summary>
        /// Only reports and never deletes. An exception while handling one directory is logged, and
        /// the remaining directories are still processed.
        /// </summary>
        private void LogCleanupFiles(List<string> directoriesToCleanup)
        {
            List<string> result = new List<string>();
            // The loop variable shadows the directory field, so inside this loop directory is a
            // path string, not the IDirectory wrapper.
            foreach (var directory in directoriesToCleanup)
            {
                try
                {
                    var pathsToIgnore = exceptionsProvider.GetPathsToIgnore(directory, legacyOrion).ToArray();

                    foreach (var pathToIgnore in pathsToIgnore)
                    {
                        var ignoredPathMessage = $"Product installation that should be ignored detected in '{pathToIgnore}'. Following directory will be not be deleted during uninstallation.";
                        log.Info(ignoredPathMessage);
                        // Each ignored path produces its own log entry and OIP event before the
                        // file listing is built.
                        oipHandler.SendEvent(OipStrings.UninstallationHeader, "Data leftovers cleaner. " + ignoredPathMessage, true, false);
                    }

                    // No observer is passed here, so enumeration errors during this preview reach
                    // only the log.
                    result.AddRange(GetFilesRecursively(directory, pathsToIgnore));
                }
                catch (Exception ex)
                {
                    log.Error($"Error during getting files from '{directory}'. Error: {ex}");
                }
            }

            if (result.Any())
            {
                var fileNamesLogMessage = new StringBuilder();
                fileNamesLogMessage.AppendLine("Data leftovers cleaner called. Calculated files to cleanup:");
                result.ForEach(x => { fileNamesLogMessage.AppendLine(x); });
                oipHandler.SendEvent(OipStrings.UninstallationHeader, fileNamesLogMessage.ToString(), true, false);
                log.Info(fileNamesLogMessage.ToString());
            }
        }

        /// <summary>
        /// The helper's file list is returned even when it also reports an exception, so a partial
        /// listing is still used. The error message sent to the observer carries no text.
        /// </summary>
        private List<string> GetFilesRecursively(
            string path,
            IEnumerable<string> pathsToIgnore,
            IObserver<InstallExecutorMessage> observer = null)
        {
            var files = fileHelper.GetFilesRecursively(path, pathsToIgnore, out var exception);
            if (exception != null)
            {
                log.Error($"Error during getting files from '{path}'. Error: {exception}");
                observer?.OnNext(new InstallExecutorMessage
                {
                    EventType = InstallExecutorEventType.Error,
                });
            }

            return files;
        }

        /// <summary>
        /// The order is significant. The four subfolders are added before their parent
        /// ValteMexCommonProgramFilesPath, so they are deleted first and the parent is handled
        /// last. If any lookup throws, for example Path.Combine with a null base, the directories
        /// after it are skipped but the ones already added are still returned.
        /// </summary>
        private List<string> GetDirectoriesToCleanup()
        {
            var result = new List<string>();
            try
            {
                if(!string.IsNullOrEmpty(currentOrionConfiguration.InstallPath))
                {
                    // DirectoryInfo.FullName turns a relative configured path into an absolute
                    // one, so the deletion and logging steps see a full path.
                    var orionDirectoryInfo = new DirectoryInfo(currentOrionConfiguration.InstallPath);
                    AddIfDirectoryExists(result, orionDirectoryInfo.FullName);
                }

                AddIfDirectoryExists(result, Path.Combine(installerPathsProvider.ValteMexCommonProgramFilesPath, Constants.TFTPServerDirectoryName));
                AddIfDirectoryExists(result, Path.Combine(installerPathsProvider.ValteMexCommonProgramFilesPath, Constants.SFTPServerDirectoryName));
                AddIfDirectoryExists(result, Path.Combine(installerPathsProvider.ValteMexCommonProgramFilesPath, Constants.CommonDirectoryName));
                AddIfDirectoryExists(result, Path.Combine(installerPathsProvider.ValteMexCommonProgramFilesPath, Constants.AgentDirectoryName));
                AddIfDirectoryExists(result, installerPathsProvider.ValteMexCommonProgramFilesPath);
                if (!legacyOrion)
                {
                    // CommonApplicationData is the machine-wide application data folder, shared by
                    // all users.
                    var commonAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    AddIfDirectoryExists(result, Path.Combine(commonAppData, "ValteMexAgentInstall"));
                    AddIfDirectoryExists(result, Path.Combine(commonAppData, "ValteMex"));
                    AddIfDirectoryExists(result, installerPathsProvider.ValteMexAppDataPath);
                }
            }
            catch (Exception e)
            {
                log.Error($"Error during getting directories to cleanup. Error: {e}");
            }

            return result;
        }

        /// <summary>
        /// Existence is checked through the injected IDirectory wrapper, so a missing directory is
        /// simply never cleaned.
        /// </summary>
        private void AddIfDirectoryExists(List<string> listToAdd, string path)
        {
            if (directory.Exists(path))
            {
                listToAdd.Add(path);
            }
        }
    }
}
