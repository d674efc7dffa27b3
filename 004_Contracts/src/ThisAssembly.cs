using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

/// <summary>
/// Provides programmatic access to information about this assembly derived from Directory.Build.props and version.json at compile time.
/// </summary>
[ExcludeFromCodeCoverage]
[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
static class ThisAssembly {
    /// <summary>
    /// This assembly's configuration (e.g. Debug or Release).
    /// </summary>
    internal const string AssemblyConfiguration = "Release";
    /// <summary>
    /// The 4-part version number for this assembly.
    /// </summary>
    internal const string AssemblyFileVersion = "2023.2.1.2035";
    /// <summary>
    /// The informational version of this assembly, including the abbreviated Git commit id.
    /// </summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
    /// <summary>
    /// The simple name of this assembly.
    /// </summary>
    internal const string AssemblyName = "ValteMex.Orion.Actions.Models";
    /// <summary>
    /// The title of this assembly.
    /// </summary>
    internal const string AssemblyTitle = "ValteMex.Orion.Actions.Models";
    /// <summary>
    /// The 4-part version number for this assembly.
    /// </summary>
    internal const string AssemblyVersion = "2023.2.0.0";
    /// <summary>
    /// The full SHA1 of this assembly's Git commit.
    /// </summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";
    /// <summary>
    /// Whether this build should be considered a "prerelease" for publishing purposes.
    /// </summary>
    internal const bool IsPrerelease = false;
    /// <summary>
    /// Whether this build should be considered a public release.
    /// </summary>
    internal const bool IsPublicRelease = false;
    /// <summary>
    /// The root namespace of this assembly.
    /// </summary>
    internal const string RootNamespace = "ValteMex.Orion.Actions.Models";
    /// <summary>
    /// The date of the git commit which this source code came from.
    /// </summary>
    internal static readonly DateTime GitCommitDate = new DateTime(638197397360000000, DateTimeKind.Utc);
}
