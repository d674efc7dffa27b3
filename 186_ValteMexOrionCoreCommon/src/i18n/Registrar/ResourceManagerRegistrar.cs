using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using System.Xml.Linq;
using ValteMex.Internationalization.Exceptions;
using ValteMex.Internationalization.Registrar;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.i18n.Registrar;
using System.Reflection;

namespace ValteMex.Orion.Core.Common.i18n.Registrar
{
    /// <summary>
    /// Facade over a shared root registrar that loads resource managers from module definition
    /// files and plugin files, then forwards lookups and registrations to the root.
    /// </summary>
    public class ResourceManagerRegistrar : IResourceStringRegistrar
    {
        private static readonly Log _log = new Log();
        /// <summary>
        /// Shared by all instances, so the log throttling window applies across every registrar,
        /// while the lock guarding it is per instance.
        /// </summary>
        private static DateTime _nextlog = DateTime.MinValue;
        private static readonly object _gate = new object();
        private readonly object _nextLogLock = new object();
        private const string OrionModulesFolder = "Modules";
        private static volatile ResourceManagerRegistrar _instance;
        private readonly ValteMex.Internationalization.Registrar.IResourceStringRegistrar _rootForUnitTests;

        /// <summary>
        /// Gets the instance.
        /// </summary>
        public static ResourceManagerRegistrar Instance
        {
            get
            {
                // Double-checked lazy creation: the volatile read skips the lock once the
                // singleton exists, and the second read under the lock stops two threads from both
                // running Init.
                var instance = _instance;
                if (instance != null)
                {
                    return instance;
                }

                lock (_gate)
                {
                    instance = _instance;
                    if (instance == null)
                    {
                        instance = new ResourceManagerRegistrar(null); // Default constructor with null=use the root instance
                        // Init runs before the field is published, so other threads never see a
                        // half-loaded instance; if Init throws, no instance is stored and the next
                        // access tries again.
                        instance.Init();
                        _instance = instance;
                    }
                }
                return instance;
            }
        }

        private ValteMex.Internationalization.Registrar.IResourceStringRegistrar RootRegistrar
        {
            get
            {
                // A registrar injected through the constructor takes priority over the
                // process-wide root, and the unified setting then has no effect.
                if (_rootForUnitTests != null)
                {
                    return _rootForUnitTests;
                }

                ValteMex.Internationalization.Registrar.IResourceStringRegistrar root = RootResourceManagerRegistrar.Instance;
                // The unified setting is read on every access, so the chosen root can change
                // between calls if that setting changes.
                if (RegistrySettings.IsUnifiedITManager())
                {
                    root = RootResourceManagerRegistrarUIM.Instance;
                }
                return root;
            }
        }

        protected internal ResourceManagerRegistrar(ValteMex.Internationalization.Registrar.IResourceStringRegistrar rootForUnitTests)
        {
            _rootForUnitTests = rootForUnitTests;
        }

        /// <summary>
        /// Seeks, registers, and instantiates all resources managers.
        /// </summary>
        private void Init()
        {
            // don't use if we are doing a unit-test
            if (_rootForUnitTests != null)
            {
                // With an injected root nothing is loaded from disk, including the plugin folders.
                return;
            }

            try
            {
                // get the module definition files
                var orionInstallPath = OrionConfiguration.InstallPath;

                // Without an install path neither module files nor plugin files are loaded.
                if (string.IsNullOrEmpty(orionInstallPath))
                {
                    return;
                }

                var modulesDir = Path.Combine(orionInstallPath, OrionModulesFolder);
                // Only the top level of the Modules folder is read; if the folder is missing, the
                // DirectoryNotFoundException handler below skips module loading but plugins still
                // load.
                string[] files = Directory.GetFiles(modulesDir);

                // extract register/create all resource managers
                foreach (string filename in files.Where(x=>x.EndsWith(".xml", StringComparison.OrdinalIgnoreCase)))
                {
                    var doc = new XmlDocument();
                    var xn = new XmlNamespaceManager(doc.NameTable);
                    doc.Load(filename);
                    // Every query element is qualified with this namespace, so a module file
                    // written without it registers nothing.
                    xn.AddNamespace("m", "http://schema.valtemex.com/2009/1/Orion/Module");

                    // Use xml namespaces
                    foreach (XmlElement node in doc.SelectNodes("/m:OrionModule/m:ResourceManagers/m:ResourceManager", xn))
                    {
                        // Id, RootPath and Class are required; if one is missing, SelectSingleNode
                        // returns null and the whole load aborts through the general handler,
                        // which rethrows.
                        var id = node.SelectSingleNode("m:Id", xn).InnerText;
                        var rootPath = node.SelectSingleNode("m:RootPath", xn).InnerText;
                        var cls = node.SelectSingleNode("m:Class", xn).InnerText;

                        bool isLazy = false;
                        var lazynode = node.SelectSingleNode("m:IsLazy", xn);
                        if (lazynode != null)
                        {
                            isLazy = lazynode.InnerText.Equals("true", StringComparison.OrdinalIgnoreCase);
                        }

                        // Module files always enable search-all; only plugin files can turn it
                        // off.
                        IResourceStringResolver resourceManager = CreateResourceManager(cls, rootPath, modulesDir, isLazy, true);
                        Register(id, resourceManager);
                    }
                }
            }
            catch (DirectoryNotFoundException)
            {
                // let it pass
            }
            catch (Exception ex)
            {
                // The 20 passed here starts the throttle window, so for 20 seconds afterwards any
                // other logging through TimeConditionalAction is suppressed as well.
                TimeConditionalAction(() => _log.Error("Unexpected error trying to register module resource managers. Halting logging for 20 seconds.", ex), 20);
                throw;
            }

            LoadIndependentPlugins();
        }

        /// <summary>
        /// Conditional action (lazy log).  If you pass offset (seconds) then we freeze logging (kind of lazy logging dependend on input).
        /// 
        /// Use this to suppress flooding of logs with the same error message (for example result file r_esources.foo.en-US.txtt is not works
        /// and I 10 calls to given resource we spam this message ten times).
        /// It basically limits logging for the specified timespan in seconds.
        /// </summary>
        private void TimeConditionalAction(Action action, int? offsetInSeconds = null)
        {
            // With an offset, the action runs only when the window has expired, and running it
            // opens a new window. Without an offset, the action runs outside the lock if no window
            // is open and leaves the window unchanged.
            if (offsetInSeconds.HasValue)
            {
                lock (_nextLogLock)
                {
                    // Example: an error logged at 10:00:00 with offset 20 suppresses throttled
                    // messages until 10:00:20.
                    if (DateTime.Now > _nextlog)
                    {
                        action();
                        _nextlog = DateTime.Now.AddSeconds(offsetInSeconds.Value);
                    }
                }
            }
            else
            {
                var shouldRun = false;
                lock (_nextLogLock)
                {
                    shouldRun = DateTime.Now > _nextlog;
                }

                if (shouldRun)
                {
                    action();
                }
            }
        }

        /// <summary>
        /// Force a fresh load of the underlying ResourceFile objects.
        /// </summary>
        public void ReloadAll()
        {
            // Loads again and registers every id a second time, without clearing existing
            // registrations first.
            Init();
        }

        /// <summary>
        /// Dispose all objects [SDK 2.0 -> 2.1]
        /// </summary>
        public void Clean()
        {
            this.RootRegistrar.Clean();
        }

        public void CleanAndReloadAll()
        {
            // Clearing the root first means managers whose files have since been removed do not
            // survive the reload.
            this.RootRegistrar.Clean();
            Init();
        }

        #region IResourceStringRegistrar

        [Obsolete("Core-Split cleanup. If you need this member please contact Core team", true)]
        public void ReloadIndependentPlugins()
        {
            LoadIndependentPlugins();
        }

        /// <summary>
        /// Seeks, registers, instantiates all independent plugin resource managers.
        /// </summary>
        private void LoadIndependentPlugins()
        {
            TimeConditionalAction(() => _log.Info("Loading independent i18n resource managers."));

            // Plugin folder under the install path, i18n\plugins, searched at the top level only
            // for *.plugin files.
            var dir = Path.Combine(Path.Combine(OrionConfiguration.InstallPath, "i18n"), "plugins");
            var fileFilter = "plugin";

            var files = new string[0];
            if (!Directory.Exists(dir))
            {
                TimeConditionalAction(() => _log.InfoFormat("Directory {0} not found. No independent resource managers loaded from the directory.", dir));
            }
            else
            {
                TimeConditionalAction(() => _log.InfoFormat("Independent resource managers location found {0}.", dir));
                files = Directory.GetFiles(dir, $"*.{fileFilter}", SearchOption.TopDirectoryOnly);
            }

            var currfiles = new string[0];
            // The assembly's own i18n\plugins folder is scanned as well, so plugins next to the
            // binaries are found when they are outside the install path.
            var currDir = Path.Combine(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "i18n"), "plugins");

            // Full paths are compared case-insensitively so the same folder is not processed
            // twice.
            if (!Path.GetFullPath(currDir).Equals(Path.GetFullPath(dir), StringComparison.OrdinalIgnoreCase))
            {
                if (!Directory.Exists(currDir))
                {
                    TimeConditionalAction(() => _log.InfoFormat("Directory {0} not found. No independent resource managers loaded in the current folder.", currDir));
                }
                else
                {
                    TimeConditionalAction(() => _log.InfoFormat("Independent resource managers location found {0}.", currDir));
                    currfiles = Directory.GetFiles(currDir, $"*.{fileFilter}", SearchOption.TopDirectoryOnly);
                }
            }

            // extract register/create all resource managers
            try
            {
                foreach (string filename in files)
                {
                    // Install-path plugins are registered first, then the local ones.
                    ProcessPluginFile(filename, dir);
                }

                foreach(string filename in currfiles)
                {
                    ProcessPluginFile(filename, currDir);
                }
            }
            catch (DirectoryNotFoundException)
            {
                // let it pass
            }
            catch (Exception ex)
            {
                TimeConditionalAction(() => _log.Error("Unexpected error trying to register module resource managers. Halting logging for 20 seconds.", ex), 20);
                throw;
            }
        }

        /// <summary>
        /// Loads resource manager config from i18n plugin file <paramref name="filename"/> and registers found resource managers.
        /// </summary>
        /// <param name="filename">Full path to the independent i18n plugin file.</param>
        /// <param name="moduleDir">Full path to i18n directory, contains resource managers' files.</param>
        private void ProcessPluginFile(string filename, string moduleDir)
        {
            TimeConditionalAction(() => _log.InfoFormat("Loading independent i18n resource managers from file {0}.", filename));

            // Element names here are unqualified, unlike in module files, so plugin XML must not
            // declare a default namespace.
            var resourceManagerNodes = XDocument.Load(filename).Root.Elements("ResourceManagers").SelectMany(item => item.Elements("ResourceManager")).ToArray();
            foreach (var resourceManagerNode in resourceManagerNodes)
            {
                ProcessResourceManagerNode(resourceManagerNode, moduleDir);
            }
        }

        /// <summary>
        /// Extracts resource manager info from i18n plugin xml node <paramref name="resourceManagerElement"/>, creates resource manager and registers it.
        /// </summary>
        /// <param name="resourceManagerElement">Xml node, describing single resource manager.</param>
        /// <param name="moduleDir">Full path to i18n directory, contains resource managers' files.</param>
        private void ProcessResourceManagerNode(XElement resourceManagerElement, string moduleDir)
        {
            // Id, Class and RootPath are required; a missing one throws NullReferenceException,
            // which is logged and rethrown and stops the remaining files.
            var id = resourceManagerElement.Element("Id").Value;
            var cls = resourceManagerElement.Element("Class").Value;
            var rootPath = resourceManagerElement.Element("RootPath").Value;

            bool isLazy = false;
            bool isSearchAllEnabled = true;

            var lazyNode = resourceManagerElement.Element("IsLazy");
            // disableSearchAll is honored only when IsLazy is true; eager managers always keep
            // search-all enabled.
            if (lazyNode != null && lazyNode.Value.Equals("true", StringComparison.OrdinalIgnoreCase))
            {
                isLazy = true;

                // search-all is enabled for all modules by default
                // IsLazy::DisableSearchAll can be set to true to disable search-all
                var lazyAttribute = lazyNode.Attribute("disableSearchAll");
                if (lazyAttribute != null && lazyAttribute.Value.Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    isSearchAllEnabled = false;
                }
            }

            IResourceStringResolver resourceManager = CreateResourceManager(cls, rootPath, moduleDir, isLazy, isSearchAllEnabled);
            Register(id, resourceManager);
        }

        private IResourceStringResolver CreateResourceManager(string cls, string rootPath, string moduleDir, bool isLazy, bool isSearchAllEnabled)
        {
            if (isLazy)
            {
                // lazy resource managers need to search in all resource managers in order to build search-all
                return RootResourceManagerRegistrar.CreateResourceManagerLazy(cls, rootPath, moduleDir, isSearchAllEnabled);
            }
            else
            {
                return RootResourceManagerRegistrar.CreateResourceManager(cls, rootPath, moduleDir);
            }
        }

        /// <summary>
        /// Registers a ResourceManager instance, such as one of the ModuleResourceManager instances.
        /// </summary>
        /// <param name="ResourceManagerId">The string defined in the [ResourceManagerId] column of the
        /// [Orion].[ModuleResourceManagers] DB table.</param>
        /// <param name="ResourceStringResolver">The ResourceManager instance.</param>
        public void Register(string ResourceManagerId, IResourceStringResolver ResourceStringResolver)
        {
            this.RootRegistrar.Register(ResourceManagerId, ResourceStringResolver);
        }

        /// <summary>
        /// Retries exactly once, and only when the resource file was not found; any other token
        /// substitution failure, or a second miss after reloading, propagates to the caller.
        /// </summary>
        public string GetResourceString(string ResourceManagerId, string ResourceKey)
        {
            string resourceString = null;

            try
            {
                resourceString = GetResourceStringInternal(ResourceManagerId, ResourceKey);
            }
            catch (TokenSubstException ex)
            {
                if (ex.Cause != TokenSubstException.Reason.ResourceFileNotFound)
                {
                    throw;
                }
                _log.InfoFormat("Resource File was not found. Error: '{0}'. Reloading the Resource Manager and trying to parse once more...", ex.Message);
                // Reloading re-reads every module and plugin file, so this path is costly under
                // repeated misses.
                ReloadAll();
                resourceString = GetResourceStringInternal(ResourceManagerId, ResourceKey);
            }

            return resourceString;
        }

        private string GetResourceStringInternal(string ResourceManagerId, string ResourceKey)
        {
            return this.RootRegistrar.GetResourceString(ResourceManagerId, ResourceKey);
        }

        public bool ContainsId(string ResourceManagerId)
        {
            return this.RootRegistrar.ContainsId(ResourceManagerId);
        }

        public string[] GetAllResourceManagerIds()
        {
            return this.RootRegistrar.GetAllResourceManagerIds();
        }

        public string CleanResxKey(string prefix, string suffix)
        {
            return this.RootRegistrar.CleanResxKey(prefix, suffix);
        }

        public string SearchAll(string key, IEnumerable<string> ResMgrIdsSearchLast)
        {
            return RootRegistrar.SearchAll(key, ResMgrIdsSearchLast);
        }

        public string GetResourceString(Expression<Func<string>> property)
        {
            return RootRegistrar.GetResourceString(property);
        }

        #endregion IResourceStringRegistrar
    }
}
