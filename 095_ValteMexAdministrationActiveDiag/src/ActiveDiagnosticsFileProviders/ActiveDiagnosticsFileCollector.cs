/*
 * Fetches the ActiveDiagnostics MSI from the main poller through a service proxy, writes it under
 * the installers folder and returns the saved file's location. The host name comes from the
 * provider. The proxy call returns the bytes, the file name and the version. The name is then
 * turned into a path that must stay inside an ActiveDiagnostics subfolder. File and directory
 * access go through the injected wrappers.
 */
using System;
using System.IO;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.Installer;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using SystemInterface.IO;

namespace ValteMex.Administration.ActiveDiagnosticsManager.ActiveDiagnosticsFileProviders
{
    public class ActiveDiagnosticsFileCollector : IActiveDiagnosticsFileCollector
    {
        private readonly ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactoryWrapper;
        private readonly IMainPollerHostNameProvider mainPollerHostNameProvider;
        private readonly IFile fileUtils;
        private readonly IDirectory directoryUtils;
        private readonly IInstallerPathsProvider installerPathsProvider;
        private readonly ILogger logger;

        public ActiveDiagnosticsFileCollector(
            ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactoryWrapper,
            IMainPollerHostNameProvider mainPollerHostNameProvider,
            IFile fileUtils,
            IDirectory directoryUtils,
            IInstallerPathsProvider installerPathsProvider,
            ILoggerFactory loggerFactory)
        {
            Require.NotNull(swAdminInternalProxyFactoryWrapper, nameof(swAdminInternalProxyFactoryWrapper));
            Require.NotNull(mainPollerHostNameProvider, nameof(mainPollerHostNameProvider));
            Require.NotNull(fileUtils, nameof(fileUtils));
            Require.NotNull(directoryUtils, nameof(directoryUtils));
            Require.NotNull(installerPathsProvider, nameof(installerPathsProvider));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.swAdminInternalProxyFactoryWrapper = swAdminInternalProxyFactoryWrapper;
            this.mainPollerHostNameProvider = mainPollerHostNameProvider;
            this.fileUtils = fileUtils;
            this.directoryUtils = directoryUtils;
            this.installerPathsProvider = installerPathsProvider;
            logger = loggerFactory.Create(this);
        }

        /// <summary>
        /// Any failure after the proxy is created is logged and rethrown, including a file name the
        /// path check rejects. The using block disposes the proxy on success and on failure alike.
        /// </summary>
        public Uri SaveActiveDiagnosticsMsi()
        {
            var mainPollerHostName = mainPollerHostNameProvider.GetMainPollerHostName();
            logger.Debug("MainPollerHostName: " + mainPollerHostName);
            using (var proxy = swAdminInternalProxyFactoryWrapper.CreateActiveDiagnosticsFileProviderServiceProxy(mainPollerHostName))
            {
                string savedMsiPath;
                try
                {
                    logger.Debug("[ActiveDiagnosticsDownloader] Trying to download ActiveDiagnostics.msi from: " + mainPollerHostName);
                    var response = proxy.GetActiveDiagnosticMsi();
                    var fileBytes = response.FileBytes;

                    savedMsiPath = this.GetActiveDiagnosticsPath(response.FileName);
                    var directoryPath = Path.GetDirectoryName(savedMsiPath);
                    // The target folder may not exist yet on first use, and the write needs it to
                    // exist.
                    if (!directoryUtils.Exists(directoryPath))
                    {
                        directoryUtils.CreateDirectory(directoryPath);
                    }
                    fileUtils.WriteAllBytes(savedMsiPath, fileBytes);
                    logger.Debug($"[ActiveDiagnosticsDownloader] Successfully saved ActiveDiagnostics.msi {response.FileVersion} to: " + savedMsiPath);
                }
                catch (Exception ex)
                {
                    logger.Error("[ActiveDiagnosticsDownloader] Failed to save ActiveDiagnostics.msi", ex);
                    throw;
                }
                return new Uri(savedMsiPath);
            }
        }

        /// <summary>
        /// Builds InstallersLocation\ActiveDiagnostics\fileName and rejects any name that resolves
        /// outside that folder. This includes names with ".." segments, and absolute names, which
        /// Path.Combine returns unchanged.
        /// </summary>
        private string GetActiveDiagnosticsPath(string fileName)
        {
            var directoryPath = Path.Combine(installerPathsProvider.InstallersLocation, "ActiveDiagnostics");
            var filePath = Path.Combine(directoryPath, fileName);
            // A separator is appended after trimming so that the prefix test compares whole folder
            // names. With a bare "...\ActiveDiagnostics" prefix, a file resolved into
            // "...\ActiveDiagnosticsOld" would also match. Case is ignored in the comparison.
            var fullDirectoryPath = Path.GetFullPath(directoryPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!Path.GetFullPath(filePath).StartsWith(fullDirectoryPath, StringComparison.OrdinalIgnoreCase))
            {
                throw new ActiveDiagnosticsFileNotAcquiredException("ActiveDiagnostics file name does not resolve inside the installers folder: " + fileName);
            }
            return filePath;
        }
    }
}
