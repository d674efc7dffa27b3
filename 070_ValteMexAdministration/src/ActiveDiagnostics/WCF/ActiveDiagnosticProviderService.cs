/*
 * Serves the active diagnostics installer package over WCF by asking the installers-cache provider
 * for the file and returning the file's name, version and full contents. GetActiveDiagnosticMsi
 * checks the provider's status and, only on success, hands the result to GetFileBytesResponse,
 * which reads the bytes through the injected file abstraction. Any other status yields null
 * instead of a fault, while exceptions are logged and rethrown to the caller.
 */
using System;
using System.IO;
using System.ServiceModel;
using ValteMex.Administration.ActiveDiagnosticsManager.ActiveDiagnosticsFileProviders;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using SystemInterface.IO;

namespace ValteMex.Administration.ActiveDiagnostics.WCF
{
    /// <summary>
    /// One instance serves every call at the same time, and its only fields are readonly references
    /// set in the constructor, so the class itself keeps no per-call state.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true, AutomaticSessionShutdown = true, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class ActiveDiagnosticProviderService : IActiveDiagnosticProviderService
    {
        private readonly IInstallersCacheActiveDiagnosticsFileProvider installersCacheActiveDiagnosticsFileProvider;
        private readonly IFile file;
        private readonly ILogger logger;

        public ActiveDiagnosticProviderService(
            IInstallersCacheActiveDiagnosticsFileProvider installersCacheActiveDiagnosticsFileProvider, 
            IFile file,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(installersCacheActiveDiagnosticsFileProvider, nameof(installersCacheActiveDiagnosticsFileProvider));
            Require.NotNull(file, nameof(file));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.installersCacheActiveDiagnosticsFileProvider = installersCacheActiveDiagnosticsFileProvider;
            this.file = file;
            this.logger = loggerFactory(this.GetType());
        }

        public FileBytesResponse GetActiveDiagnosticMsi()
        {
            try
            {
                this.logger.Debug("[ActiveDiagnosticsProvider] Trying to provide ActiveDiagnostics.msi for all scalability engines");
                var installersCacheResult = this.installersCacheActiveDiagnosticsFileProvider.GetFile();
                if (installersCacheResult.Status == ActiveDiagnosticsGetFileStatus.Succeded)
                {
                    return this.GetFileBytesResponse(installersCacheResult);
                }

                this.logger.Error($"[ActiveDiagnosticsProvider] Cannot get ActiveDiagnostics.msi file from Installers cache with result:{installersCacheResult.Status}");
                // Callers receive null rather than a fault when the cache lookup reports any
                // status other than Succeded, so they must check for it.
                return null;
            }
            catch (Exception ex)
            {
                this.logger.Error("[ActiveDiagnosticsProvider] Getting ActiveDiagnostics.msi failed", ex);
                // The bare throw keeps the original stack trace, and because
                // IncludeExceptionDetailInFaults is set, the exception details reach the client in
                // the fault.
                throw;
            }
        }

        private FileBytesResponse GetFileBytesResponse(ActiveDiagnosticsGetFileResult installersCacheResult)
        {
            // FilePath is a Uri, and OriginalString gives the path as it was supplied. For
            // example, C:\Cache\ActiveDiagnostics.msi gives ActiveDiagnostics.msi as the FileName
            // through Path.GetFileName.
            var filePath = installersCacheResult.FilePath.OriginalString;
            // The whole file is read into memory in one call and carried inside the response
            // object.
            var fileBytesResponse = new FileBytesResponse()
            {
                FileName = Path.GetFileName(filePath), 
                FileVersion = installersCacheResult.FileVersion.ToString(),
                FileBytes = this.file.ReadAllBytes(filePath)
            };

            this.logger.Debug($"[ActiveDiagnosticsProvider] Distribute ActiveDiagnostics.msi file: {fileBytesResponse.FileName} {fileBytesResponse.FileVersion} over existing Scalability Engines");
            return fileBytesResponse;
        }
    }
}
