/*
 * Writes a listing of every file under the installers folder in the common application data
 * directory to the log, or a note that the folder is missing. The directory abstraction is
 * injected, so the existence check and the recursive enumeration go through it rather than the
 * file system directly.
 */
using System;
using System.Linq;
using System.IO;

using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;

using SystemInterface.IO;

namespace ValteMex.Administration.SystemInfoCollector
{
    public class CachedInstallersLogger : ICachedInstallersLogger
    {
        private readonly IDirectory directory;
        private readonly ILogger log;

        public CachedInstallersLogger(IDirectory directory, ILoggerFactory loggerFactory)
        {
            Require.NotNull(directory, nameof(directory));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.directory = directory;
            log = loggerFactory.Create(this);
        }

        public void LogInstallers()
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"ValteMex\Installers");

            if (directory.Exists(path))
            {
                // The search covers all subfolders. Each full path is tab-indented and the paths
                // are joined one per line, so an existing but empty folder logs only the header
                // line.
                var contents = directory.EnumerateFiles(path, "*.*", SearchOption.AllDirectories);
                string list = string.Join(Environment.NewLine, contents.Select(item => $"\t{item}"));

                log.Info($"Contents of installers folder:{Environment.NewLine}{list}");
            }
            else
            {
                log.Info($"Installers folder does not exist. Path not found {path}");
            }
        }
    }
}
