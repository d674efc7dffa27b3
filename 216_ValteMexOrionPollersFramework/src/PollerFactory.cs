using System;
using System.Collections.Generic;
using System.Reflection;
using ValteMex.Logging;

namespace ValteMex.Orion.Pollers.Framework
{
    /// <summary>
    /// Creates pollers by their poller type: every concrete PollerBase with a public parameterless
    /// constructor in the loaded assemblies (and those loaded later) is known by its
    /// Description.PollerType.
    /// </summary>
    public sealed class PollerFactory
    {
        private static readonly Log log = new Log();
        private static readonly Lazy<PollerFactory> instance = new Lazy<PollerFactory>(() => new PollerFactory());
        private readonly Dictionary<string, Type> pollerTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        private PollerFactory()
        {
            AppDomain.CurrentDomain.AssemblyLoad += (sender, args) => Load(args.LoadedAssembly);
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Load(assembly);
            }
        }

        public static PollerFactory GetInstance()
        {
            return instance.Value;
        }

        /// <summary>
        /// A new poller of the type, or null when no poller has that type.
        /// </summary>
        public PollerBase CreatePoller(string pollerType)
        {
            if (string.IsNullOrEmpty(pollerType))
                return null;

            Type type;
            lock (pollerTypes)
            {
                if (!pollerTypes.TryGetValue(pollerType, out type))
                {
                    log.ErrorFormat("Unknown poller type '{0}'", pollerType);
                    return null;
                }
            }
            return (PollerBase)Activator.CreateInstance(type);
        }

        private void Load(Assembly assembly)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                types = Array.FindAll(ex.Types, t => t != null);
            }
            catch (Exception ex)
            {
                log.Debug("Unable to load types from " + assembly.FullName, ex);
                return;
            }

            foreach (var type in types)
            {
                if (type.IsAbstract || !typeof(PollerBase).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
                    continue;
                try
                {
                    var description = ((PollerBase)Activator.CreateInstance(type)).Description;
                    if (description != null && !string.IsNullOrEmpty(description.PollerType))
                    {
                        lock (pollerTypes)
                        {
                            pollerTypes[description.PollerType] = type;
                        }
                    }
                }
                catch (Exception ex)
                {
                    log.Error("Unable to register poller " + type.FullName, ex);
                }
            }
        }
    }
}
