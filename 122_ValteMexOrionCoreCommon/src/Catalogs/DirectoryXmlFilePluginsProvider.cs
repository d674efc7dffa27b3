using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.Core.Common.Catalogs
{
    internal class DirectoryXmlFilePluginsProvider : IPluginsInfoProvider
    {
        private const string DEFAULT_PLUGINS_SUBDIR = "Plugins";
        private const string PLUGINS_FILE_SEARCH_PATTERN = "*.plugins";

        private readonly IEnumerable<string> _directories;
        private readonly string _pluginsSubdirectory;

        /// <summary>
        /// Creates plugins provider that will look for plugin file descriptors in the specified directory and it’s '<em>Plugins</em>' subdirectory.
        /// </summary>
        /// <param name="folders">A list of directories to scan</param>
        public DirectoryXmlFilePluginsProvider(IEnumerable<string> folders) : this(folders, DEFAULT_PLUGINS_SUBDIR)
        {
        }
        /// <summary>
        /// Creates plugins provider that will look for plugin file descriptors in the specified directory and it’s '<em>Plugins</em>' subdirectory.
        /// </summary>
        /// <param name="rootDirectory">A main directory to scan</param>
        public DirectoryXmlFilePluginsProvider(string rootDirectory) : this(rootDirectory, DEFAULT_PLUGINS_SUBDIR)
        {
        }

        /// <summary>
        /// Creates plugins provider that will look for plugin file descriptors in the 
        /// specified directory and it’s <paramref name="pluginsSubdirectory"/>.
        /// </summary>
        /// <param name="rootDirectory">Main directory to scan.</param>
        /// <param name="pluginsSubdirectory">Plugin subdirectory to scan</param>
        public DirectoryXmlFilePluginsProvider(string rootDirectory, string pluginsSubdirectory)
        {
            if (string.IsNullOrEmpty(rootDirectory))
            {
                throw new ArgumentNullException("rootDirectory");
            }

            _directories = new[] { rootDirectory };
            _pluginsSubdirectory = pluginsSubdirectory;
        }

        public DirectoryXmlFilePluginsProvider(IEnumerable<string> folders, string pluginsSubdirectory)
        {
            if(folders == null)
            {
                throw new ArgumentNullException("folders");
            }

            _directories = folders;
            _pluginsSubdirectory = pluginsSubdirectory;
        }

        public IEnumerable<PluginsArea> ReadAreas()
        {
            return GetPluginsFiles()
                .SelectMany(n => PluginsXmlFileHelper.ParseXmlFile(n));
        }

        private IEnumerable<string> GetPluginsFiles()
        {
            var filesProvider = new UniqueFilesProvider(_directories);
            return filesProvider.GetFiles(_pluginsSubdirectory, PLUGINS_FILE_SEARCH_PATTERN);
        }
    }
}
