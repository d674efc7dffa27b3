namespace ValteMex.Orion.Orchestrators.Common {
    using System;
    
    
    /// <summary>
    /// Provides programmatic access to assembly metadata defined by the project building this code.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute]
    internal static class ThisAssembly {
        /// <summary>
        /// The version of the source code that built this assembly.
        /// </summary>
        internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";

        /// <summary>
        /// The date and time at which the current Git commit was authored.
        /// </summary>
        internal static readonly global::System.DateTime GitCommitDate = new DateTime(638197397360000000L, DateTimeKind.Utc);

        /// <summary>
        /// The Git commit ID of the source code that built this assembly.
        /// </summary>
        internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

        /// <summary>
        /// Indicates whether the current build is part of a public release.
        /// </summary>
        internal const bool IsPublicRelease = false;

        /// <summary>
        /// The version of the source code that built this assembly in MS assembly version format.
        /// </summary>
        internal const string AssemblyVersion = "2023.2.0.0";

        /// <summary>
        /// The simple name of the assembly.
        /// </summary>
        internal const string AssemblyName = "ValteMex.Orion.Orchestrators.Common";

        /// <summary>
        /// The title of the assembly.
        /// </summary>
        internal const string AssemblyTitle = "ValteMex.Orion.Orchestrators.Common";

        /// <summary>
        /// The Win32 file version of the assembly.
        /// </summary>
        internal const string AssemblyFileVersion = "2023.2.1.2035";

        /// <summary>
        /// The configuration used to build the assembly (e.g. "Debug" or "Release").
        /// </summary>
        internal const string AssemblyConfiguration = "Release";

        /// <summary>
        /// The root namespace for this project.
        /// </summary>
        internal const string RootNamespace = "ValteMex.Orion.Orchestrators.Common";

        /// <summary>
        /// Indicates whether the versioning system thinks the source code builds into a prerelease assembly.
        /// </summary>
        internal const bool IsPrerelease = false;
    }
}
