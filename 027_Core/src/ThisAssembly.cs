using System;

/// <summary>
/// Provides information about the current assembly based on data from Git.
/// </summary>
/// <remarks>
/// This class is auto-generated.
/// </remarks>
[System.CodeDom.Compiler.GeneratedCodeAttribute("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute]
static class ThisAssembly {
    /// <summary>
    /// The version identifier from the Git commit most recently applied to this source code.
    /// </summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";
    /// <summary>
    /// The date of the Git commit most recently applied to this source code.
    /// </summary>
    internal static readonly System.DateTime GitCommitDate = new System.DateTime(638197397360000000L, System.DateTimeKind.Utc);
    /// <summary>
    /// The assembly version.
    /// </summary>
    internal const string AssemblyVersion = "2023.2.0.0";
    /// <summary>
    /// The assembly file version.
    /// </summary>
    internal const string AssemblyFileVersion = "2023.2.1.2035";
    /// <summary>
    /// The assembly informational (SemVer) version.
    /// </summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
    /// <summary>
    /// Gets a value indicating whether this build represents a publicly released build.
    /// </summary>
    internal const bool IsPublicRelease = false;
    /// <summary>
    /// The assembly title.
    /// </summary>
    internal const string AssemblyTitle = "ValteMex.Orion.Core.Models.V1";
    /// <summary>
    /// The name of the assembly.
    /// </summary>
    internal const string AssemblyName = "ValteMex.Orion.Core.Models.V1";
    /// <summary>
    /// The namespace of the main project, if there is one.
    /// </summary>
    internal const string RootNamespace = "ValteMex.Orion.Core.Models.V1";
    /// <summary>
    /// The build configuration.
    /// </summary>
    internal const string AssemblyConfiguration = "Release";
    /// <summary>
    /// An indication of whether this build was produced primarily for distribution outside the build lab.
    /// </summary>
    internal const bool IsPrerelease = false;
}
