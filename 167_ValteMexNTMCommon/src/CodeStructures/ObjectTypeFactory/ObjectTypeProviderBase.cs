/*
 * Scans assemblies by reflection and keeps a case-insensitive map from identifier to concrete
 * type, which LookupType and GetObjectTypes read under a lock. The constructor scans each assembly
 * already in the app domain and subscribes to later loads, so the map grows as assemblies arrive.
 * Derived classes decide which types qualify and what key each gets. Both hooks run from the base
 * constructor, before a derived constructor body, so they must not rely on state that body sets.
 */
using System;
using System.Collections.Generic;
using ValteMex.Logging;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace ValteMex.NTM.Common.CodeStructures.ObjectTypeFactory
{
    public abstract class ObjectTypeProviderBase : IObjectTypeProvider
    {
        #region Members
        private static readonly Log _log = new Log();
        /// <summary>
        /// With ordinal ignore-case keys, 'Foo' and 'foo' map to one entry, and a later type with
        /// the same key replaces the earlier one.
        /// </summary>
        private readonly Dictionary<string, Type> _knownTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        private readonly object _knownTypesLock = new object();
        #endregion

        #region Constructors
        protected ObjectTypeProviderBase()
        {
            // Subscribing before the scan means an assembly loaded mid-scan is still seen; if it
            // is scanned twice, the indexer assignment just rewrites the same entries.
            AppDomain.CurrentDomain.AssemblyLoad += CurrentDomainAssemblyLoad;
            _log.Debug("AssemblyLoad event registered");

            // Load all from app domain
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (var assembly in assemblies)
            {
                LoadTypesFromAssembly(assembly);
            }
        }
        #endregion

        #region Methods
        protected abstract string GetTypeIdentifier(Type type);
        protected abstract bool IsSupportedType(Type type);

        internal void LoadTypesFromAssembly(Assembly assembly)
        {
            if (assembly == null) throw new ArgumentNullException("assembly");

            IEnumerable<Type> assemblyTypes;
            try
            {
                // try to load all the types from this assembly
                assemblyTypes = assembly.GetTypes();

                _log.VerboseFormat("Types from '{0}' loaded", assembly.FullName);
            }
            catch (ReflectionTypeLoadException rtlex)
            {
                foreach (var loaderException in rtlex.LoaderExceptions)
                {
                    _log.Verbose("Unable to load all types from '" + assembly.FullName + "'",
                                 loaderException);
                }
                // When some types fail to load, the exception's Types array holds null in their
                // place; the loadable rest are still registered.
                var partialTypes = rtlex.Types.Where(t => t != null).ToList();
                if (partialTypes.Count > 0)
                {
                    assemblyTypes = partialTypes;
                }
                else
                {
                    return;
                }
            }
            catch (FileNotFoundException fex)
            {
                _log.Verbose(fex.Message);
                return; // quickly bail if we had to follow dependencies to find this assembly
            }
            catch (Exception ex)
            {
                _log.Error("Unable to load types from '" + assembly.FullName + "'", ex);
                return;
            }

            // inspect all the types and load them into the factory
            foreach (var type in assemblyTypes)
            {
                try
                {
                    // Abstract types, which by reflection include interfaces and static classes,
                    // cannot be instantiated and are skipped.
                    if (type.IsAbstract) continue;

                    // check is supported
                    if (IsSupportedType(type))
                    {
                        // The factory base creates instances with Activator.CreateInstance, so
                        // only types with a public parameterless constructor are registered.
                        if (type.GetConstructor(Type.EmptyTypes) == null)
                            continue; // no public default constructor

                        var typeIdentifier = GetTypeIdentifier(type);
                        lock (_knownTypesLock)
                        {
                            _knownTypes[typeIdentifier] = type;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure in one type's hooks is logged and skipped so the rest of the
                    // assembly still registers.
                    _log.Error("Unable to add type to factory, Type = '" + type.FullName + "'", ex);
                }
            }
        }
        #endregion

        #region Events
        private void CurrentDomainAssemblyLoad(object sender, AssemblyLoadEventArgs args)
        {
            _log.DebugFormat("Loaded assembly detected, FullName = '{0}'", args.LoadedAssembly.FullName);
            // This handler runs on whichever thread loaded the assembly, which is why writes to
            // the map take the lock.
            LoadTypesFromAssembly(args.LoadedAssembly);
        }
        #endregion

        #region IObjectTypeProvider Members
        public System.Collections.Generic.IEnumerable<Type> GetObjectTypes()
        {
            lock (_knownTypesLock)
            {
                // Returns a copy so callers can enumerate it while assembly loads keep adding
                // entries.
                return new List<Type>(_knownTypes.Values);
            }
        }

        public Type LookupType(string typeIdentifier)
        {
            lock (_knownTypesLock)
            {
                Type type;
                // A null identifier makes TryGetValue throw ArgumentNullException; the factory
                // filters null and empty identifiers before calling.
                if (_knownTypes.TryGetValue(typeIdentifier, out type))
                {
                    return type;
                }
            }
            return null;
        }
        #endregion
    }
}
