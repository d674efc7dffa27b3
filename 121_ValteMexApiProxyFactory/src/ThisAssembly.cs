#pragma warning disable

using System;

/// <summary>
/// Provides compile-time access to the assembly version.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly {
    /// <summary>
    /// The assembly configuration, i.e. $(Configuration).
    /// </summary>
    internal const string AssemblyConfiguration = "Release";
    /// <summary>
    /// The assembly file version.
    /// </summary>
    internal const string AssemblyFileVersion = "2023.2.1.2035";
    /// <summary>
    /// The assembly informational version.
    /// </summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
    /// <summary>
    /// The assembly title.
    /// </summary>
    internal const string AssemblyTitle = "ValteMex.ApiProxyFactory";
    /// <summary>
    /// The assembly version.
    /// </summary>
    internal const string AssemblyVersion = "2023.2.0.0";
    /// <summary>
    /// The Git commit ID.
    /// </summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";
    /// <summary>
    /// The Git commit timestamp.
    /// </summary>
    internal static readonly DateTime GitCommitDate = new DateTime(638197397360000000, DateTimeKind.Utc);
    /// <summary>
    /// The root namespace of this assembly.
    /// </summary>
    internal const string RootNamespace = "ValteMex.ApiProxyFactory";
    /// <summary>
    /// The assembly name.
    /// </summary>
    internal const string AssemblyName = "ValteMex.ApiProxyFactory";
    /// <summary>
    /// Indicates whether this is a public release.
    /// </summary>
    internal const bool IsPublicRelease = false;
    /// <summary>
    /// Indicates whether this is a pre-release.
    /// </summary>
    internal const bool IsPrerelease = false;
}
#pragma warning restore
