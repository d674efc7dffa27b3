/*
 * Exposes diagnostics runs as a WCF service by passing each operation to an IDiagnosticsProxy.
 * Every operation catches any exception and logs it under the operation's name. It then returns a
 * fixed fallback: ExecutionToken.Error, DiagnosticsProgress.Error, null, an empty list, or nothing
 * for the void operations. Clients pass the token returned by RunDiagnostics back to all the other
 * operations.
 */
using ValteMex.Administration.Contract.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;

using Contract = ValteMex.Administration.DiagnosticsService.Contract;
using Logger = ValteMex.Administration.Contract.Logger;

namespace ValteMex.Administration.DiagnosticsService
{
    /// <summary>
    /// One service instance serves every client and may run their calls at the same time, so the
    /// proxy and storage behind it lock their shared state.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single,
        ConcurrencyMode = ConcurrencyMode.Multiple,
        IncludeExceptionDetailInFaults = true)]
    public sealed class DiagnosticsService : Contract.IDiagnosticsService
    {
        public DiagnosticsService(Func<Type, Logger.ILogger> loggerFactory, IDiagnosticsProxy manager)
        {
            Require.NotNull(loggerFactory, "loggerFactory");
            Require.NotNull(manager, "manager");

            this.log = loggerFactory(this.GetType());
            this.manager = manager;
        }

        public Contract.ExecutionToken RunDiagnostics(Contract.ExecutionParameters executionParameters)
        {
            try
            {
                return this.manager.RunDiagnostics(executionParameters);
            }
            catch (Exception e)
            {
                this.log.Error($"RunDiagnostics: {e}");
                return Contract.ExecutionToken.Error;
            }
        }

        public Contract.DiagnosticsProgress GetDiagnosticsProgress(Contract.ExecutionToken token)
        {
            try
            {
                return this.manager.GetDiagnosticsProgress(token);
            }
            catch (Exception e)
            {
                this.log.Error($"GetDiagnosticsProgress: {e}");
                return Contract.DiagnosticsProgress.Error;
            }
        }

        public void CancelDiagnostics(Contract.ExecutionToken token)
        {
            try
            {
                this.manager.CancelDiagnostics(token);
            }
            catch (Exception e)
            {
                // Cancel failures are only logged; the client gets no sign of them, and the same
                // holds for Cleanup below.
                this.log.Error($"CancelDiagnostics: {e}");
            }
        }

        public Contract.RemoteFileInfo GetFileInfo(Contract.ExecutionToken token)
        {
            try
            {
                return this.manager.GetFileInfo(token);
            }
            catch (Exception e)
            {
                this.log.Error($"GetFileInfo: {e}");
                return null;
            }
        }

        public Stream DownloadFile(Contract.ExecutionToken token)
        {
            try
            {
                return this.manager.GetFile(token);
            }
            catch (Exception e)
            {
                // Logged under the proxy method's name, GetFile, rather than DownloadFile.
                this.log.Error($"GetFile: {e}");
                return null;
            }
        }

        public void Cleanup(Contract.ExecutionToken token)
        {
            try
            {
                this.manager.Cleanup(token);
            }
            catch (Exception e)
            {
                this.log.Error($"Cleanup: {e}");
            }
        }

        public List<Contract.DataCollectionOption> GetDataCollectionOptions()
        {
            try
            {
                // A null from the proxy, such as while an installation is running, is passed
                // through unchanged; only an exception yields the empty list below.
                return this.manager.GetDataCollectionOptions();
            }
            catch (Exception e)
            {
                this.log.Error($"GetDataCollectionOptions: {e}");
            }
            return new List<Contract.DataCollectionOption>();
        }

        private readonly Logger.ILogger log;
        private readonly IDiagnosticsProxy manager;
    }
}
