/*
 * Locates module files under the product's install path. GetFiles returns the .xml files from the
 * Modules subfolder. ExistsBetaFile looks for beta.txt anywhere beneath the install path. Both
 * read the install path from configuration on each call and treat a missing or empty path as not
 * installed, logging a warning and returning an empty list or false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils;

using SystemInterface.IO;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
    public class OrionModuleFilesLister : IOrionModuleFilesLister
    {
        private const string BetaFileName = "beta.txt";
        private const string ModulesSubdirectory = "Modules";
        private const string FilePattern = "*.xml";

        private readonly IDirectory directory;
        private readonly IOrionConfigurationProvider config;
        private readonly ILogger logger;

        public OrionModuleFilesLister(IDirectory directory, IOrionConfigurationProvider config, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(directory, "fileSystem");
            Require.NotNull(config, "config");
            Require.NotNull(loggerFactory, "loggerFactory");

            this.directory = directory;
            this.config = config;
            this.logger = loggerFactory.Invoke(GetType());
        }

        public IReadOnlyList<string> GetFiles()
        {
            string productPath;
            if (!this.config.TryGetInstallPath(out productPath) || string.IsNullOrEmpty(productPath))
            {
                this.logger.Warn("Orion is not installed on local macnhine.");
                return Enumerable.Empty<string>().ToList();
            }

            string modulesPath = Path.Combine(productPath, ModulesSubdirectory);
            // A missing Modules folder is not an error; it gives the same empty list as a folder
            // with no matching files.
            if (this.directory.Exists(modulesPath))
            {
                return this.directory.GetFiles(modulesPath, FilePattern);
            }

            return Enumerable.Empty<string>().ToList();
        }

        public bool ExistsBetaFile()
        {
            string productPath;
            if (!this.config.TryGetInstallPath(out productPath) || string.IsNullOrEmpty(productPath))
            {
                this.logger.Warn("Orion is not installed on local macnhine.");
                return false;
            }

            // The existence check comes first, so the recursive search runs only on a folder that
            // exists. A beta.txt in any subfolder makes the result true.
            return this.directory.Exists(productPath)
                   && this.directory.GetFiles(productPath, BetaFileName, SearchOption.AllDirectories)
                       .Any();
        }
    }
}
