/*
 * Maps resource-manager ids to objects that turn a resource key into a localized string, and
 * builds .NET ResourceManager instances from an "ClassName, AssemblyName" spec, loading the
 * assembly from disk if it is not already loaded. RootResourceManagerRegistrar holds the
 * id-to-resolver dictionary behind one static lock, and by default exposes a shared instance that
 * Register replaces with an enlarged copy rather than changing in place. Resolvers come either
 * eager, built at once, or lazy, where the ResourceManager is first built on the first lookup.
 * RootResourceManagerRegistrarUIM wraps any registrar and prefers a key with "_UIM" appended,
 * falling back to the plain key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using ValteMex.Internationalization.Exceptions;
using System.Linq.Expressions;


namespace ValteMex.Internationalization.Registrar
{
    /// <summary>
    /// Resolver that defers building its ResourceManager until the first string lookup, and reports
    /// through ISearchAllOption whether SearchAll may query it.
    /// </summary>
    internal class LazyResourceManagerResolver : IResourceStringResolver, ISearchAllOption
    {
        /// <summary>
        /// Volatile so that a thread reading it outside the lock sees either null or a fully built
        /// manager.
        /// </summary>
        private volatile ResourceManager resourceManager;
        private Func<ResourceManager> createManagerFunc;
        private readonly object resourceManagerLock = new object();

        public LazyResourceManagerResolver(Func<ResourceManager> createManagerFunc, bool isSearchAllSupported)
        {
            this.IsSearchAllSupported = isSearchAllSupported;
            this.createManagerFunc = createManagerFunc;
        }

        /// <summary>
        /// ResourceManager.GetString looks the key up for the current UI culture and returns null
        /// when the key is absent.
        /// </summary>
        public string GetResourceString(string ResourceKey)
        {
            return GetResourcesManager().GetString(ResourceKey);
        }

        private ResourceManager GetResourcesManager()
        {
            // Double-checked locking: the outer check avoids the lock once the manager exists, and
            // the inner check keeps two racing threads from both calling the factory. If the
            // factory returns null, the field stays null and the factory runs again on the next
            // call.
            if (this.resourceManager == null)
            {
                lock (this.resourceManagerLock)
                {
                    if (this.resourceManager == null)
                    {
                        this.resourceManager = createManagerFunc();
                    }
                }
            }

            return this.resourceManager;
        }

        /// <summary>
        /// Set once in the constructor; SupportsSearchAll reads it to decide whether SearchAll
        /// includes this resolver.
        /// </summary>
        public bool IsSearchAllSupported { get; private set; }
    }

    /// <summary>
    /// Resolver around a ResourceManager supplied already built; it does not implement
    /// ISearchAllOption, so SearchAll always includes it.
    /// </summary>
    public class ResourceManagerResolver : IResourceStringResolver
    {
        private readonly ResourceManager _resourceManager;

        public ResourceManagerResolver(ResourceManager mgr)
        {
            _resourceManager = mgr;
        }

        public string GetResourceString(string ResourceKey)
        {
            return _resourceManager.GetString(ResourceKey);
        }
    }


    /// <summary>
    /// Registry of named string resolvers. Every instance shares the static _gate lock, so all
    /// registrars serialize against each other.
    /// </summary>
    public class RootResourceManagerRegistrar : IResourceStringRegistrar
    {
        private static RootResourceManagerRegistrar _instance;

        /// <summary>
        /// Created on first access under _gate as an immutable registrar; Register may later swap
        /// it for a new object, so callers that keep the returned reference see the old contents.
        /// </summary>
        public static RootResourceManagerRegistrar Instance
        {
            get
            {
                RootResourceManagerRegistrar instance;

                lock (_gate)
                {
                    instance = _instance;

                    if (instance == null)
                    {
                        instance = new RootResourceManagerRegistrar(immutable: true);
                        _instance = instance;
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Ids are compared ordinally without case, so "Errors" and "ERRORS" name the same entry
        /// and the later Register wins.
        /// </summary>
        private readonly Dictionary<String, IResourceStringResolver> _ResourceManagers =
            new Dictionary<String, IResourceStringResolver>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// When true, Register never touches this object's dictionary and publishes a copy instead;
        /// only a subclass can pass false through the protected constructor.
        /// </summary>
        private readonly bool _immutable = true;

        protected RootResourceManagerRegistrar(bool immutable)
        {
            _immutable = immutable;
        }

        /// <summary>
        /// Builds the ResourceManager immediately, so assembly loading errors surface here rather
        /// than at lookup.
        /// </summary>
        public static ResourceManagerResolver CreateResourceManager(string classSpec, string rootPath, string referencePath)
        {
            var resourceManager = CreateResourceManagerInternal(classSpec, rootPath, referencePath);
            return new ResourceManagerResolver(resourceManager);
        }

        /// <summary>
        /// The spec and paths are captured by the lambda and only used on the first
        /// GetResourceString call on the returned resolver.
        /// </summary>
        public static IResourceStringResolver CreateResourceManagerLazy(string classSpec, string rootPath, string referencePath, bool isSearchAllSupported)
        {
            return new LazyResourceManagerResolver(() => CreateResourceManagerInternal(classSpec, rootPath, referencePath), isSearchAllSupported);
        }

        /// <summary>
        /// The spec is split on commas with empty pieces dropped. For example "MyApp.Strings,
        /// MyApp" gives the class name "MyApp.Strings" and the assembly name "MyApp"; any pieces
        /// after the second are ignored.
        /// </summary>
        internal static ResourceManager CreateResourceManagerInternal(string classSpec, string rootPath, string referencePath)
        {
            var componentTokens = classSpec.Split(',')
                .Select(x => x.Trim())
                .Where(x => x != String.Empty)
                .ToArray();

            // With no assembly name in the spec no manager can be built, and null is returned
            // instead of throwing.
            if (componentTokens.Length < 2)
            {
                return null;
            }

            var className = componentTokens[0];
            var wantedAssemblyName = componentTokens[1];

            // Matches the simple assembly name with a case-sensitive comparison against assemblies
            // already loaded in the current AppDomain.
            var assemblyHolder = AppDomain.CurrentDomain.GetAssemblies()
                .FirstOrDefault(x => wantedAssemblyName.Equals(x.GetName().Name));

            //if wanted assembly is not loaded, try to load it
            if (assemblyHolder == null)
            {
                var assemblyFile = wantedAssemblyName + ".dll";

                string assemblyPath;
                // A relative root is resolved against referencePath: with referencePath "base",
                // rootPath "../lib" and assembly "MyApp", the full path is that of "lib/MyApp.dll"
                // beside "base".
                if (!Path.IsPathRooted(rootPath))
                {
                    //relative path, maybe different project's bin --> combine with reference path
                    assemblyPath = Path.GetFullPath(Path.Combine(Path.Combine(referencePath, rootPath), assemblyFile));
                }
                else
                {
                    assemblyPath = Path.Combine(rootPath, assemblyFile);
                }

                // Assembly.LoadFrom throws if the file is missing or not a valid assembly.
                assemblyHolder = System.Reflection.Assembly.LoadFrom(assemblyPath);
            }

            var resourceManager = new ResourceManager(className, assemblyHolder);
            return resourceManager;
        }

        /// <summary>
        /// Empties only this instance's dictionary; a copy already published by Register is
        /// unaffected unless it is this instance.
        /// </summary>
        public void Clean()
        {
            lock (_gate)
            {
                _ResourceManagers.Clear();
            }
        }

        /// <summary>
        /// Under _gate the shared instance is read and then cleared before the new entry is stored.
        /// </summary>
        public void Register(String ResourceManagerId, IResourceStringResolver ResourceStringResolver)
        {
            lock (_gate)
            {
                RootResourceManagerRegistrar current = Instance;

                _instance = null;

                // A mutable registrar stores the entry in its own dictionary and returns without
                // publishing a new shared instance.
                if (!_immutable)
                {
                    _ResourceManagers[ResourceManagerId] = ResourceStringResolver;
                    return;
                }

                // The copy is filled from the shared instance read above, not from this object,
                // then gets the new entry and becomes the new shared instance.
                var clone = new RootResourceManagerRegistrar(immutable: true);

                foreach (var p in current._ResourceManagers)
                {
                    clone._ResourceManagers[p.Key] = p.Value;
                }

                clone._ResourceManagers[ResourceManagerId] = ResourceStringResolver;

                _instance = clone;
            }
        }

        public bool ContainsId(String ResourceManagerId)
        {
            if (ResourceManagerId == null)
            {
                throw new ArgumentNullException("ResourceManagerId");
            }

            lock (_gate)
            {
                return _ResourceManagers.ContainsKey(ResourceManagerId);
            }
        }

        /// <summary>
        /// The resolver is called while _gate is held, so a lazy resolver's first lookup, including
        /// any assembly load, blocks every other registrar call.
        /// </summary>
        public String GetResourceString(String ResourceManagerId, String ResourceKey)
        {
            if (ResourceManagerId == null)
            {
                throw new ArgumentNullException("ResourceManagerId");
            }

            lock (_gate)
            {
                IResourceStringResolver resourcesManager;

                if(!_ResourceManagers.TryGetValue(ResourceManagerId, out resourcesManager))
                {
                    // An unknown id throws here, while a known id with a missing key returns
                    // whatever the resolver gives, usually null.
                    throw new TokenSubstException(TokenSubstException.Reason.ResourceFileNotFound, ResourceManagerId);
                }
                return resourcesManager.GetResourceString(ResourceKey);
            }
        }

        public String[] GetAllResourceManagerIds()
        {
            lock (_gate)
            {
                return _ResourceManagers.Keys.ToArray();
            }
        }

        /// <summary>
        /// Example: prefix "Msg" and suffix "Hello World!!" give "msg"-suffixed text
        /// "Msg_hello_world_": the suffix is lower-cased, each character that is not a letter or
        /// digit becomes '_', and runs of '_' collapse to one.
        /// </summary>
        public String CleanResxKey(String prefix, String suffix)
        {
            if (prefix == null)
            {
                throw new ArgumentNullException("prefix");
            }

            suffix = (suffix ?? String.Empty).ToLowerInvariant();
            // Fast path when the suffix already holds only letters, digits and '_'; here existing
            // runs of '_' are kept, so "a__b" stays "Msg_a__b".
            if (!suffix.Any(c => !Char.IsLetterOrDigit(c) && c != '_'))
            {
                return prefix + "_" + suffix;
            }

            var resourceKey = new StringBuilder(prefix + "_");
            char last = '_';
            foreach (var c in suffix)
            {
                var d = Char.IsLetterOrDigit(c) ? c : '_';
                // last starts as '_' to match the '_' after the prefix, so a leading separator in
                // the suffix is not doubled.
                if(d != '_' || last != '_')
                {
                    resourceKey.Append(d);
                }
                last = d;
            }

            return resourceKey.ToString();
        }

        /// <summary>
        /// Returns the first non-null string for key among resolvers that allow searching, or null
        /// if none has it.
        /// </summary>
        public String SearchAll(String key, IEnumerable<String> ResMgrIdsSearchLast)
        {
            if (ResMgrIdsSearchLast == null)
            {
                ResMgrIdsSearchLast = Enumerable.Empty<String>();
            }

            // OrderBy is stable and false sorts before true, so ids not in ResMgrIdsSearchLast
            // keep dictionary order and go first: with ids A, B, C and search-last ["a"], the
            // order is B, C, A.
            var orderedResourceManagerKeys =
                _ResourceManagers
                .Where(it => SupportsSearchAll(it.Value))
                .Select(it => it.Key)
                .Select(x => new { MgrId = x, Last = ResMgrIdsSearchLast.Contains(x, StringComparer.OrdinalIgnoreCase) })
                .OrderBy(x => x.Last)
                .Select(x => GetResourceString(x.MgrId, key))
                .Where(x => x != null);

            // The query is lazy, so resolvers after the first hit are never asked and their lazy
            // managers are never built.
            return orderedResourceManagerKeys.FirstOrDefault();
        }

        /// <summary>
        /// Resolvers without ISearchAllOption are searchable by default.
        /// </summary>
        private static bool SupportsSearchAll(IResourceStringResolver resolver)
        {
            var hasConfig = resolver as ISearchAllOption;
            if(hasConfig == null)
            {
                return true;
            }
            return hasConfig.IsSearchAllSupported;
        }

        /// <summary>
        /// Compiles and runs the expression on each call and returns its result unchanged.
        /// </summary>
        public string GetResourceString(Expression<Func<String>> property)
        {
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

            return property.Compile().Invoke();
        }

        /// <summary>
        /// Static, so one lock guards the shared instance and every registrar's dictionary.
        /// </summary>
        private static readonly object _gate = new object();
    }

    /// <summary>
    /// Decorator that forwards every call to another registrar, changing only the two
    /// GetResourceString lookups to prefer "_UIM" variants.
    /// </summary>
    public class RootResourceManagerRegistrarUIM : IResourceStringRegistrar
    {
        private readonly IResourceStringRegistrar _proxy;

        /// <summary>
        /// Returns a new wrapper on each access around whatever shared registrar is current at that
        /// moment.
        /// </summary>
        public static RootResourceManagerRegistrarUIM Instance
        {
            get
            {
                return new RootResourceManagerRegistrarUIM(RootResourceManagerRegistrar.Instance);
            }
        }

        public RootResourceManagerRegistrarUIM(IResourceStringRegistrar proxy)
        {
            if (proxy == null)
            {
                throw new ArgumentNullException("proxy");
            }
            _proxy = proxy;
        }

        public void Clean()
        {
            _proxy.Clean();
        }

        public void Register(String ResourceManagerId, IResourceStringResolver ResourceStringResolver)
        {
            _proxy.Register(ResourceManagerId, ResourceStringResolver);
        }

        public bool ContainsId(String ResourceManagerId)
        {
            return _proxy.ContainsId(ResourceManagerId);
        }

        /// <summary>
        /// Tries "Key_UIM" first; only a null result falls back to "Key". An unknown id throws from
        /// the first call, so the fallback is never reached.
        /// </summary>
        public String GetResourceString(String ResourceManagerId, String ResourceKey)
        {
            String uim = _proxy.GetResourceString(ResourceManagerId, ResourceKey + "_UIM");
            return uim ?? _proxy.GetResourceString(ResourceManagerId, ResourceKey);
        }

        public String[] GetAllResourceManagerIds()
        {
            return _proxy.GetAllResourceManagerIds();
        }

        public String CleanResxKey(String prefix, String suffix)
        {
            return _proxy.CleanResxKey(prefix, suffix);
        }

        public String SearchAll(String key, IEnumerable<String> ResMgrIdsSearchLast)
        {
            return _proxy.SearchAll(key, ResMgrIdsSearchLast);
        }

        public string GetResourceString(Expression<Func<String>> property)
        {
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

            // Only a bare member read such as () => Strings.Title is accepted; the member is then
            // treated as a static property.
            if (property.Body.NodeType != ExpressionType.MemberAccess)
            {
                throw new ArgumentException("Func can contains only resource getter");
            }

            var memberInfo = (PropertyInfo)((MemberExpression)property.Body).Member;
            // Looks for a static property named with "_UIM" appended on the same type, public or
            // not, and reads it instead of the original when found.
            var uimProperty = memberInfo.DeclaringType.GetProperty(memberInfo.Name + "_UIM",
                BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
            return uimProperty == null
                       ? (String) memberInfo.GetValue(null, null)
                       : (String) uimProperty.GetValue(null, null);
        }
    }
}
