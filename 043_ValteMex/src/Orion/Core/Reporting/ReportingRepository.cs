/*
 * Acts as a type-keyed registry for four reporting repositories: measurement, transform, presenter
 * and application type. Begin runs at most once. It sets the status icon resolver, builds the
 * repositories from schema files and clears the temp report files. It marks the subsystem
 * initialized even when that fails, so later calls never retry. After Begin, each GetInstance
 * rebuilds every repository if the federation setting has changed since the last build, then looks
 * up the requested interface. Begin and GetInstance both do their work while holding _gate.
 */
using System;
using System.Collections.Generic;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Swis;
using ValteMex.Orion.Core.Reporting.ApplicationTypes;
using ValteMex.Orion.Core.Reporting.DataTransformers;
using ValteMex.Orion.Core.Reporting.DataUnits;
using ValteMex.Orion.Core.Reporting.Presenters;
using ValteMex.Reporting;
using ValteMex.Reporting.Impl.Data.Measurement;
using ValteMex.Reporting.Impl.Data.Transform;
using ValteMex.Reporting.Impl.Presentation;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.Reporting
{
    public static class ReportingRepository
    {      
        private static readonly Log _log = new Log();
        /// <summary>
        /// Set in a finally block, so it becomes true even when initialization threw.
        /// </summary>
        private static bool _initialized = false;
        private static readonly object _gate = new object();

        /// <summary>
        /// Before Begin has run, no reload check happens and the lookup only sees what SetInstance
        /// added, so an unregistered type throws ArgumentException.
        /// </summary>
        public static T GetInstance<T>()
        {
            lock (_gate)
            {
                // A federation switch causes a full rebuild here, under the lock, before the
                // lookup.
                if (_initialized && ShouldReloadRepositories())
                {
                    InitializeRepositories();
                }

                object instance;
                if (!services.TryGetValue(typeof (T), out instance))
                    throw new ArgumentException(string.Format("Unknown reporting type {0}", typeof (T)));

                return (T) instance;
            }
        }

        /// <summary>
        /// Empties the registry and resets the flag, so the next Begin builds everything again.
        /// </summary>
        internal static void Clear()
        {
            services.Clear();
            _initialized = false;
        }

        internal static void SetInstance<T>(T instance)
        {
            // Dictionary.Add throws on a type already present, which is why InitializeRepositories
            // clears the registry before registering again.
            services.Add(typeof(T), instance);
        }

        public static void Begin(IStatusIconResolver ImgResolver)
        {
            // The unlocked check is a fast path; the check inside the lock stops two threads that
            // both passed it from initializing twice.
            if (_initialized) return;

            lock (_gate)
            {
                if (_initialized) return;

                try
                {
                    // The icon resolver is set before the repositories are loaded.
                    StatusIconResolverRef.SetIconResolver(ImgResolver);

                    InitializeRepositories();
                    TempFiles.Init();
                }
                catch (Exception ex)
                {
                    _log.Error("Unable to initialize reporting subsystem", ex);
                }
                finally
                {
                    _initialized = true;
                }
            }
        }
        private static Dictionary<Type, object> services = new Dictionary<Type, object>();
	    /// <summary>
	    /// Federation state used by the last build; compared with the live setting to decide on a
	    /// rebuild.
	    /// </summary>
	    private static bool federatedContent = false;

	    private static bool ShouldReloadRepositories()
	    {
		    // Equals on the two boxed bools compares their values, so this is true only when the
		    // live setting differs from the one recorded at the last build.
		    return !Equals(federatedContent, SwisFederationInfo.IsFederationEnabled);
	    }

	    private static void InitializeRepositories()
        {
            try
            { 
                #region Setup the meta data descriptions & loaders
	            
	            // Recorded before any loading, so a build that fails afterwards is not repeated on
	            // every GetInstance; it is repeated only when the setting changes again.
	            federatedContent = SwisFederationInfo.IsFederationEnabled;
	            
                var sources = new List<string>();
                var cfgPath = OrionConfiguration.InstallPath;
                // The "Schemas" folder under the install path is always searched;
                // "SchemasFedModules" is added only when federation is enabled.
                sources.Add(System.IO.Path.Combine(cfgPath, "Schemas"));

                if (federatedContent)
                {
                    sources.Add(System.IO.Path.Combine(cfgPath, "SchemasFedModules"));
                }
                    

                var schemaFoldersProvider = new UniqueFilesProvider(sources);

                DataMeasurementRepository measurementInstance= new DataMeasurementRepository();
                DataTransformRepository transformInstance= new DataTransformRepository();

                DataPresenterRepository presenterInstance = new DataPresenterRepository();
                ApplicationTypeRepository applicationTypeInstance = new ApplicationTypeRepository(transformInstance);

                // The registry is cleared and refilled before loading. If a later step throws, the
                // new, partly loaded repositories stay registered.
                services.Clear();
                // Registration comes before loading, so code that calls GetInstance while the
                // loaders run would get these new instances.
                SetInstance<IDataMeasurementRepository>(measurementInstance);
                SetInstance<IDataTransformRepository>(transformInstance);
                SetInstance<IDataPresenterRepository>(presenterInstance);
                SetInstance<IApplicationTypeRepository>(applicationTypeInstance);

                // The application type repository was built with the transform repository, and
                // transforms are loaded before application types.
                DataMeasurementRepositoryLoader.Initialize(schemaFoldersProvider, measurementInstance);
                DataTransformRepositoryLoader.Initialize(schemaFoldersProvider, transformInstance);
                DataPresenterRepositoryLoader.Initialize(schemaFoldersProvider, presenterInstance);
                ApplicationTypeRepositoryLoader.Initialize(schemaFoldersProvider, applicationTypeInstance);

                // The repositories are made read-only only after all four loaders have finished
                // registering into them.
                measurementInstance.IsReadOnly = true;
                transformInstance.IsReadOnly = true;
                presenterInstance.IsReadOnly = true;
                applicationTypeInstance.IsReadOnly = true;
                #endregion
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed; a failed build can leave the registry empty, so
                // later GetInstance calls throw ArgumentException.
                _log.Error("Unable to initialize reporting repositories", ex);
            }
        }
    }
}
