using System;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Provides some basic information about the version and settings of this assembly.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[ExcludeFromCodeCoverage]
internal static class ThisAssembly {
    /// <summary>
    /// The informational version of this assembly.
    /// </summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";

    /// <summary>
    /// The assembly configuration (e.g. Debug or Release).
    /// </summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>
    /// The file version of this assembly.
    /// </summary>
    internal const string AssemblyFileVersion = "2023.2.1.2035";

    /// <summary>
    /// The version of this assembly.
    /// </summary>
    internal const string AssemblyVersion = "2023.2.0.0";

    /// <summary>
    /// The name of this assembly.
    /// </summary>
    internal const string AssemblyName = "ValteMex.Orion.Swis.Client";

    /// <summary>
    /// The title of this assembly.
    /// </summary>
    internal const string AssemblyTitle = "ValteMex.Orion.Swis.Client";

    /// <summary>
    /// The root namespace of the assembly.
    /// </summary>
    internal const string RootNamespace = "ValteMex.Orion.Swis.Client";

    /// <summary>
    /// The git commit ID for the current build.
    /// </summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

    /// <summary>
    /// The UTC date time for when the current build's git commit.
    /// </summary>
    internal static readonly DateTime GitCommitDate = new DateTime(638197397360000000L, DateTimeKind.Utc);

    /// <summary>
    /// <c>true</c> if building the pre-release build; otherwise <c>false</c>.
    /// </summary>
    internal const bool IsPrerelease = false;
    /// <summary>
    /// <c>true</c> if building the public release build; otherwise <c>false</c>.
    /// </summary>
    internal const bool IsPublicRelease = false;
}
