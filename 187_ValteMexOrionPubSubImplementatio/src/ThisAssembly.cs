#pragma warning disable 1591
namespace ValteMex.Orion.PubSub.Implementation
{
    using System;
    
    
    /// <summary>
    /// Gets the git Commit Date and other assembly vesioning related infromation.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage()]
    internal static class ThisAssembly {
        
        /// <summary>
        /// The id of the HEAD commit.
        /// </summary>
        internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";
        
        /// <summary>
        /// The ISO-8601 (RFC3339) -formatted date and time as of when the HEAD commit was authored.
        /// </summary>
        internal static readonly System.DateTime GitCommitDate = new System.DateTime(638197397360000000L, System.DateTimeKind.Utc);
        
        /// <summary>
        /// The informational version of this release build, including the commit suffix.
        /// </summary>
        internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
        
        /// <summary>
        /// The version number for this release build (not including any version suffix).
        /// </summary>
        internal const string AssemblyFileVersion = "2023.2.1.2035";
        
        /// <summary>
        /// The version number for this release build (not including any version suffix).
        /// </summary>
        internal const string AssemblyVersion = "2023.2.0.0";
        
        /// <summary>
        /// The configuration used to build this binary (e.g. Debug or Release).
        /// </summary>
        internal const string AssemblyConfiguration = "Release";
        
        /// <summary>
        /// The name of the assembly.
        /// </summary>
        internal const string AssemblyName = "ValteMex.Orion.PubSub.Implementation";
        
        /// <summary>
        /// The title of the assembly.
        /// </summary>
        internal const string AssemblyTitle = "ValteMex.Orion.PubSub.Implementation";
        
        /// <summary>
        /// The root namespace of the assembly.
        /// </summary>
        internal const string RootNamespace = "ValteMex.Orion.PubSub.Implementation";
        
        /// <summary>
        /// A value indicating whether the version has prerelease and/or build metadata attached.
        /// </summary>
        internal const bool IsPrerelease = false;
        
        /// <summary>
        /// A value indicating whether the build is done via a public build method (true) or a private build method (false).
        /// </summary>
        internal const bool IsPublicRelease = false;
    }
}
#pragma warning restore 1591
