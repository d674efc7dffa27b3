using System;

/// <summary>
/// Provides compile-time access to the Git commit ID's and timestamps that describe the current build.
/// </summary>
[System.CodeDom.Compiler.GeneratedCodeAttribute("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute()]
internal static class ThisAssembly {
    
    /// <summary>
    /// The Git commit ID of the currently-executing code.
    /// </summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";
    
    /// <summary>
    /// The committer date of the commit described in <see cref="GitCommitId" />.
    /// </summary>
    internal static readonly System.DateTime GitCommitDate = new System.DateTime(638197397360000000L, System.DateTimeKind.Utc);
    
    /// <summary>
    /// Specifies whether this is a pre-release.
    /// </summary>
    internal const bool IsPrerelease = false;
    
    /// <summary>
    /// Specifies whether this is an official (i.e. stable) release build.
    /// </summary>
    internal const bool IsPublicRelease = false;
    
    /// <summary>
    /// The version.
    /// </summary>
    internal const string AssemblyVersion = "2023.2.0.0";
    
    /// <summary>
    /// The full version of the assembly, as specified by an assembly attribute.
    /// </summary>
    internal const string AssemblyFileVersion = "2023.2.1.2035";
    
    /// <summary>
    /// The informational version of the assembly, as specified by an assembly attribute.
    /// </summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
    
    /// <summary>
    /// The sanitized name of the containing assembly.
    /// </summary>
    internal const string RootNamespace = "ValteMex.Orion.Orchestrators.VeloCloud.Api";
    
    /// <summary>
    /// The configuration (i.e. Debug or Release) of the executing assembly.
    /// </summary>
    internal const string AssemblyConfiguration = "Release";
    
    /// <summary>
    /// The name of the current project.
    /// </summary>
    internal const string AssemblyName = "ValteMex.Orion.Orchestrators.VeloCloud.Api";
    
    /// <summary>
    /// The title of the current project.
    /// </summary>
    internal const string AssemblyTitle = "ValteMex.Orion.Orchestrators.VeloCloud.Api";
}
