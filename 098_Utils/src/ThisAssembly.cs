#pragma warning disable

using System;

/// <summary>
///   Provides compile-time access to identity of the assembly and the associated software version.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    /// <summary>
    ///   The assembly name.
    /// </summary>
    internal const string AssemblyName = "ValteMex.ServiceDirectory.Utils";

    /// <summary>
    ///   The assembly version.
    ///   Generally this is just the Major.Minor part of the version.
    /// </summary>
    internal const string AssemblyVersion = "2023.2.0.0";

    /// <summary>
    ///   The informational version.
    /// </summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";

    /// <summary>
    ///   The assembly configuration.
    /// </summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>
    ///   The file version.
    /// </summary>
    internal const string AssemblyFileVersion = "2023.2.1.2035";

    /// <summary>
    ///   The assembly title.
    /// </summary>
    internal const string AssemblyTitle = "ValteMex.ServiceDirectory.Utils";

    /// <summary>
    ///   The root namespace of the project.
    /// </summary>
    internal const string RootNamespace = "ValteMex.ServiceDirectory.Utils";

    /// <summary>
    ///   The Git commit ID.
    /// </summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

    /// <summary>
    ///   The Git commit date.
    /// </summary>
    internal static readonly DateTime GitCommitDate = new DateTime(638197397360000000L, DateTimeKind.Utc);

    /// <summary>
    ///   Gets a value indicating whether the current package is not publicly released.
    /// </summary>
    internal const bool IsPrerelease = false;

    /// <summary>
    ///   Gets a value indicating whether the current build is a public release.
    /// </summary>
    internal const bool IsPublicRelease = false;
}
