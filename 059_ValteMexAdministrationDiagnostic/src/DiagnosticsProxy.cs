/*
 * Turns service requests into calls on diagnostics contracts from the diagnostics library.
 * RunDiagnostics creates a contract through IContractProvider, starts it, stores it in
 * IContractStorage and returns a token holding the storage key. The progress, cancel, file and
 * cleanup methods look the contract up by that key and do their work under the entry's own lock,
 * so calls for one run never overlap. Data collection options come from a separate short-lived
 * contract that is disposed afterwards. A failure to create a contract is logged and becomes an
 * Error result or null rather than an exception.
 */
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DiagnosticsService.Contract;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Logger = ValteMex.Administration.Contract.Logger;

using ValteMex.Diagnostics.Contract;
using DataCollectionOption = ValteMex.Administration.DiagnosticsService.Contract.DataCollectionOption;
using DataCollectionOptionTask = ValteMex.Administration.DiagnosticsService.Contract.DataCollectionOptionTask;
using ExecutionParameters = ValteMex.Administration.DiagnosticsService.Contract.ExecutionParameters;
using DiagnosticsState = ValteMex.Diagnostics.Contract.DiagnosticsState;
using ValteMex.Administration.Common.Utils;

namespace ValteMex.Administration.DiagnosticsService
{
    public sealed class DiagnosticsProxy : IDiagnosticsProxy, IDisposable
    {
        public DiagnosticsProxy(Func<Type, Logger.ILogger> loggerFactory, IContractProvider contractProvider,
            IContractStorage contractStorage)
        {
            Require.NotNull(loggerFactory, "loggerFactory");
            Require.NotNull(contractProvider, "contractProvider");
            Require.NotNull(contractStorage, "contractStorage");

            this.contractProvider = contractProvider;
            this.contractStorage = contractStorage;
            this.log = loggerFactory(this.GetType());
        }

        /// <summary>
        /// A null executionParameters throws as soon as its fields are read below;
        /// DiagnosticsService turns that into ExecutionToken.Error.
        /// </summary>
        public ExecutionToken RunDiagnostics(ExecutionParameters executionParameters)
        {
            var contract = this.CreateContract();
            if (contract == null)
            {
                return ExecutionToken.Error;
            }

            // Copies the service-contract parameters field by field into the library's own
            // ExecutionParameters type.
            var methodParameters = new ValteMex.Diagnostics.Contract.ExecutionParameters
            {
                IgnoreFilesOlderThanDays = executionParameters.IgnoreFilesOlderThanDays,
                ZipFilePath = executionParameters.ZipFilePath,
                IncludedGroups = executionParameters.IncludedGroups,
                IncludedTasks = executionParameters.IncludedTasks,
                EntityType = executionParameters.EntityType,
                EntityId = executionParameters.EntityId
            };
            
            contract.RunDiagnostics(methodParameters);
            // The contract is stored before the failure check, so even the Error token below
            // carries a key that later progress and cleanup calls can find.
            Guid key = this.contractStorage.Add(contract);
            // A run that failed or aborted right away is cleaned up at once and reported as
            // Error.
            if (contract.GetProgress().IsFailedOrAborted)
            {
                contract.Cleanup();
                return new ExecutionToken(key, ValteMex.Administration.DiagnosticsService.Contract.DiagnosticsState.Error);
            }

            return new ExecutionToken(key, ValteMex.Administration.DiagnosticsService.Contract.DiagnosticsState.Running);
        }

        public DiagnosticsProgress GetDiagnosticsProgress(ExecutionToken token)
        {
            var entry = this.contractStorage.Get(token.Key);
            if (entry == null)
            {
                // An unknown or expired key gives DiagnosticsProgress.Error rather than an
                // exception.
                return DiagnosticsProgress.Error;
            }

            lock (entry.Lock)
            {
                var progress = entry.Contract.GetProgress();
                // Cleanup runs on every poll that sees a failed or aborted state, not only on the
                // first one.
                if (progress.IsFailedOrAborted)
                {
                    entry.Contract.Cleanup();
                }

                // State is cast by numeric value, so the library's DiagnosticsState and the
                // service-contract enum must keep the same underlying values.
                return new DiagnosticsProgress
                {
                    State = (ValteMex.Administration.DiagnosticsService.Contract.DiagnosticsState)progress.State,
                    CompletedTaskCount = progress.CompletedTaskCount,
                    TotalTaskCount = progress.TotalTaskCount,
                };
            }
        }

        public void CancelDiagnostics(ExecutionToken token)
        {
            var entry = this.contractStorage.Get(token.Key);
            if (entry == null)
            {
                // An unknown key is ignored here; ContractStorage.Get has already logged a
                // warning.
                return;
            }

            lock (entry.Lock)
            {
                entry.Contract.CancelDiagnostics(DiagnosticsState.Cancelled);
            }
        }

        public RemoteFileInfo GetFileInfo(ExecutionToken token)
        {
            var entry = this.contractStorage.Get(token.Key);
            if (entry == null)
            {
                return null;
            }

            lock (entry.Lock)
            {
                // A file is reported only when the run is Finished and the result path exists;
                // every other case falls through to the null at the end.
                if (entry.Contract.GetProgress().State == DiagnosticsState.Finished)
                {
                    var fileName = entry.Contract.GetDiagnosticsResult();
                    if (File.Exists(fileName))
                    {
                        FileInfo fileInfo = new FileInfo(fileName);
                        return new RemoteFileInfo
                        {
                            FileName = Path.GetFileName(fileName),
                            Length = fileInfo.Length
                        };
                    }
                }
            }

            return null;
        }

        public Stream GetFile(ExecutionToken token)
        {
            var entry = this.contractStorage.Get(token.Key);
            if (entry == null)
            {
                return null;
            }

            lock (entry.Lock)
            {
                if (entry.Contract.GetProgress().State == DiagnosticsState.Finished)
                {
                    // The stream is returned open and is not disposed here, so whoever reads it
                    // must close it. FileShare.ReadWrite lets other handles keep reading or
                    // writing the file meanwhile. No existence check is made, so a missing result
                    // file throws, and DiagnosticsService turns that into null.
                    return new FileStream(entry.Contract.GetDiagnosticsResult(),
                        FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                }
                else
                {
                    return null;
                }
            }
        }

        public List<DataCollectionOption> GetDataCollectionOptions()
        {
            // While an installation is running, no contract is created and null is returned.
            if (InstallationProgressChecker.IsInstallationRunning())
            {
                log.Debug("Canceling 'GetDataCollectionOptions' as installation is running");
                return default;
            }

            var contract = this.CreateContract();
            if (contract == null)
            {
                return null;
            }
            try
            {
                // The mapped list is kept in the field and returned. If the contract returns null,
                // the ?. operator leaves the field null as well.
                this.dataCollectionOptions = contract.GetDataCollectionOptions()?.Select(CreateDataCollectionOptions).ToList();
            }
            finally
            {
                // Runs even when reading the options throws, so the temporary contract is always
                // disposed if it implements IDisposable.
                if (contract is IDisposable disposableContract)
                {
                    disposableContract.Dispose();
                    this.log.Debug("GetDataCollectionOptions. Diagnostics contract disposed.");
                }
            }
            return dataCollectionOptions;
        }

        public void Cleanup(ExecutionToken token)
        {
            var entry = this.contractStorage.Get(token.Key);
            if (entry == null)
            {
                return;
            }

            lock (entry.Lock)
            {
                // The entry stays in storage afterwards; only age-based expiry on a later Add
                // removes it.
                entry.Contract.Cleanup();
            }
        }

        /// <summary>
        /// When the storage implements IDisposable, disposing it also disposes the contracts it
        /// still holds.
        /// </summary>
        public void Dispose()
        {
            (this.contractStorage as IDisposable)?.Dispose();
        }

        /// <summary>
        /// Builds a new task list and copies Name, Categories and IsChecked from each library task,
        /// keeping their order.
        /// </summary>
        private static DataCollectionOption CreateDataCollectionOptions(ValteMex.Diagnostics.Contract.DataCollectionOption option)
        {
            var result = new DataCollectionOption { Name = option.Name, Tasks = new List<DataCollectionOptionTask>() };
            foreach (ValteMex.Diagnostics.Contract.DataCollectionOptionTask task in option.Tasks)
            {
                var dataCollectionTask = new DataCollectionOptionTask
                {
                    Name = task.Name,
                    Categories = task.Categories,
                    IsChecked = task.IsChecked,
                };
                result.Tasks.Add(dataCollectionTask);
            }
            return result;
        }

        /// <summary>
        /// Any exception from the provider is logged and becomes null, so callers test for null
        /// instead of catching.
        /// </summary>
        private IDiagnosticsContract CreateContract()
        {
            try
            {
                var contract = this.contractProvider.Create(this.log);
                this.log.Info("CreateContract: DiagnosticsProxy created");
                return contract;
            }
            catch (Exception e)
            {
                this.log.Error($"CreateContract error: {e}");
            }

            return null;
        }

        private readonly Logger.ILogger log;
        private readonly IContractProvider contractProvider;
        private readonly IContractStorage contractStorage;
        /// <summary>
        /// Holds the options from the latest GetDataCollectionOptions call; each call overwrites
        /// it.
        /// </summary>
        private List<DataCollectionOption> dataCollectionOptions;
    }
}
