/*
 * Copies SQL Server setup bootstrap logs into an "SQLExpress" folder beside the administration
 * client's rolling log file. The source path is the 64-bit registry view's ProgramFilesDir value
 * plus a fixed setup log path, and the file helper does the recursive copy.
 */
using Microsoft.Win32;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Logger;
using ValteMex.Administration.Utils.Registry;
using System;
using System.IO;

namespace ValteMex.Administration.Utils
{
    public class SqlServerLogsCopier : IDirectoryCopier
    {
        public SqlServerLogsCopier(IRegistryProvider registryProvider, Func<Type, ILogger> loggerFactory, IFileHelper fileHelper)
        {
            Require.NotNull(registryProvider, nameof(registryProvider));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(fileHelper, nameof(fileHelper));

            this.registryProvider = registryProvider;
            this.fileHelper = fileHelper;
            log = loggerFactory(GetType());
        }

        public void CopyLogFiles()
        {
            // The destination is derived from the rolling log appender's file location.
            var destinationPath = Path.Combine(log.GetLogFileLocation(Constants.AdministrationClient_RollingLogFileAppender), "SQLExpress");
            var sourcePath = Path.Combine(GetProgramFilesDirectory(), @"Microsoft SQL Server\160\Setup Bootstrap\Log");
            log.Debug($"SQL Server logs from directory {sourcePath} will be copied to {destinationPath}");
            fileHelper.CopyDirectory(sourcePath, destinationPath);
        }

        private string GetProgramFilesDirectory()
        {
            // The Registry64 view is used so that the 64-bit Program Files path is returned even
            // from a 32-bit process. A missing key gives null through ?., a missing value gives
            // null through the cast, and Path.Combine then throws ArgumentNullException.
            return (string)registryProvider.GetKey(RegistryView.Registry64, @"SOFTWARE\Microsoft\Windows\CurrentVersion\", RegistryHive.LocalMachine)?.GetValue("ProgramFilesDir");
        }

        private readonly IRegistryProvider registryProvider;
        private readonly ILogger log;
        private readonly IFileHelper fileHelper;
    }
}
