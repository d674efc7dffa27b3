/*
 * Defines the names under which install paths and settings are stored in the case-insensitive
 * dictionary built by OrionVariables.CreateOrionVariables. Each path key is "Path." followed by
 * the nested class names and the member name, so the nesting mirrors the text of the key. The
 * fields are static readonly rather than const, so referencing assemblies read the value at run
 * time instead of copying it in at compile time.
 */
namespace ValteMex.Orion.Packages
{
    public static class KnownOrionVariables
    {
        /// <summary>
        /// Sits outside Path because its value is a flag passed through as text, not a directory.
        /// </summary>
        public static readonly string PseudoLocalesInstalled = "PseudoLocalesInstalled";

        public static class Path
        {
            /// <summary>
            /// CreateOrionVariables stores the same Orion install directory under this key and
            /// under Path.Orion.InstallDirectory.
            /// </summary>
            public static readonly string RootPath = "Path.RootPath";

            public static class Orion
            {
                public static readonly string InstallDirectory = "Path.Orion.InstallDirectory";
                /// <summary>
                /// The older CreateOrionVariables overloads fill this with the install directory
                /// plus "DatabaseMaintenance"; the newest one takes it from the caller.
                /// </summary>
                public static readonly string DatabaseMaintenanceDirectory = "Path.Orion.DatabaseMaintenanceDirectory";
                public static readonly string SchemasDirectory = "Path.Orion.SchemasDirectory";
                public static readonly string FederatedSchemasDirectory = "Path.Orion.FederatedSchemasDirectory";

                public static class Web
                {
                    public static readonly string RootDirectory = "Path.Orion.Web.RootDirectory";
                    /// <summary>
                    /// The legacy CreateOrionVariables overload stores null under this key.
                    /// </summary>
                    public static readonly string CompiledRootDirectory = "Path.Orion.Web.CompiledRootDirectory";
                }
            }

            public static class Collector
            {
                public static readonly string InstallDirectory = "Path.Collector.InstallDirectory";
                public static readonly string PluginsDirectory = "Path.Collector.PluginsDirectory";
            }

            public static class JobEngineV1
            {
                public static readonly string InstallDirectory = "Path.JobEngineV1.InstallDirectory";
                public static readonly string PluginsDirectory = "Path.JobEngineV1.PluginsDirectory";
            }

            public static class JobEngineV2
            {
                public static readonly string InstallDirectory = "Path.JobEngineV2.InstallDirectory";
                public static readonly string PluginsDirectory = "Path.JobEngineV2.PluginsDirectory";
            }

            public static class Cortex
            {
                /// <summary>
                /// Both obsolete CreateOrionVariables overloads may leave this key null; the legacy
                /// one always passes null.
                /// </summary>
                public static readonly string InstallDirectory = "Path.Cortex.InstallDirectory";
            }

            public static class InformationServiceV2
            {
                public static readonly string InstallDirectory = "Path.InformationServiceV2.InstallDirectory";
                public static readonly string PluginsDirectory = "Path.InformationServiceV2.PluginsDirectory";
                public static readonly string ProvidersDirectory = "Path.InformationServiceV2.ProvidersDirectory";
                public static readonly string SchemasDirectory = "Path.InformationServiceV2.SchemasDirectory";
            }

            public static class InformationServiceV3
            {
                public static readonly string InstallDirectory = "Path.InformationServiceV3.InstallDirectory";
                public static readonly string PluginsDirectory = "Path.InformationServiceV3.PluginsDirectory";
                public static readonly string ProvidersDirectory = "Path.InformationServiceV3.ProvidersDirectory";
                public static readonly string SchemasDirectory = "Path.InformationServiceV3.SchemasDirectory";
                public static readonly string FederatedSchemasDirectory = "Path.InformationServiceV3.FederatedSchemasDirectory";
            }
        }
    }
}
