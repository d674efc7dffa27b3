using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using ValteMex.Orion.ActiveDiagnostics.Common;

namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    /// <summary>
    /// Implements <see cref="IDiagnosticSuiteReflectionFactory"/>
    /// </summary>
    internal class DiagnosticSuiteReflectionFactory : IDiagnosticSuiteReflectionFactory, IDiagnosticSuiteFactory
    {
        private readonly string path;

        public DiagnosticSuiteReflectionFactory(string path)
        {
            this.path = path;
        }

        /// <see cref="IDiagnosticSuiteFactory.GetDiagnosticSuites()"/>
        public IList<DiagnosticSuiteInfo> GetDiagnosticSuites()
        {
            return GetDiagnosticSuites(path);
        }

        #region IDiagnosticSuiteReflectionFactory Implementation

        /// <see cref="IDiagnosticSuiteReflectionFactory.GetDiagnosticSuites(String)"/>
        public IList<DiagnosticSuiteInfo> GetDiagnosticSuites(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            var diagnosticSuites = new List<DiagnosticSuiteInfo>();

            // Every DLL found is loaded, but only assemblies marked with DiagnosticPluginAttribute
            // contribute suites.
            foreach (var assembly in GetAssemblies(path))
            {
                var pluginAttribute = assembly.GetCustomAttributes(typeof(DiagnosticPluginAttribute), false).FirstOrDefault() as DiagnosticPluginAttribute;
                if (pluginAttribute != null)
                {
                    foreach (var suiteType in GetTypesWithDiagnosticSuiteAttribute(assembly))
                    {
                        // A suite that throws from its constructor ends the scan: no list is returned.
                        var diagnosticSuite = Activator.CreateInstance(suiteType);
                        diagnosticSuites.Add(new DiagnosticSuiteInfo(diagnosticSuite, pluginAttribute.ModuleName));

                        // create another instance of the diagnostic suite for the toolset website
                        if (pluginAttribute.ModuleName == "ToolsetWeb")
                        {
                            // This is a separate object, so the Toolset entry does not share its
                            // instance with the ToolsetWeb entry.
                            diagnosticSuites.Add(new DiagnosticSuiteInfo(Activator.CreateInstance(suiteType), "Toolset"));
                        }
                    }
                }
            }

            return diagnosticSuites;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The attribute may be inherited (inherit: true). Non-public types and non-class types are
        /// ignored, and so are suites without a public parameterless constructor: their own factory
        /// creates them (the topology page's suites, TopologyDiagnosticSuiteFactory).
        /// </summary>
        private static IEnumerable<Type> GetTypesWithDiagnosticSuiteAttribute(Assembly assembly)
        {
            foreach (var type in GetTypes(assembly))
            {
                if (type.IsPublic && type.IsClass && type.GetCustomAttributes(typeof(DiagnosticSuiteAttribute), true).Length > 0
                    && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    yield return type;
                }
            }
        }

        /// <summary>
        /// If some types fail to load, the types that did load are still scanned instead of the
        /// whole assembly being dropped.
        /// </summary>
        private static IEnumerable<Type> GetTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(x => x != null);
            }
        }

        private static IEnumerable<Assembly> GetAssemblies(string path)
        {
            // Searches every subfolder. A missing directory throws only once enumeration starts,
            // because this is an iterator.
            FileInfo[] files = new DirectoryInfo(path).GetFiles("*.dll", SearchOption.AllDirectories);

            foreach (var file in files)
            {
                // Loads by assembly name rather than by path. A DLL that is not a managed assembly
                // (a native library beside the plug-ins) is skipped.
                AssemblyName name;
                try
                {
                    name = AssemblyName.GetAssemblyName(file.FullName);
                }
                catch (BadImageFormatException)
                {
                    continue;
                }

                yield return Assembly.Load(name);
            }
        }

        #endregion
    }
}
