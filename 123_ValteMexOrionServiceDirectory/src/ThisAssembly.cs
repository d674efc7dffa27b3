#pragma warning disable
using global::System;
using global::System.Reflection;

/// <summary>
/// Generated build metadata constants for this assembly; not meant for manual edits.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    /// <summary>
    /// The version assigned to this assembly.
    /// </summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";

    /// <summary>
    /// The version used for the file version of the current compilation.
    /// </summary>
    internal const string AssemblyFileVersion = "2023.2.1.2035";

    /// <summary>
    /// The version used in the assembly reference by other assemblies.
    /// </summary>
    internal const string AssemblyVersion = "2023.2.0.0";

    /// <summary>
    /// The title of this assembly.
    /// </summary>
    internal const string AssemblyTitle = "ValteMex.Orion.ServiceDirectory";

    /// <summary>
    /// The configuration of this assembly.
    /// </summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>
    /// Whether this build is public.
    /// </summary>
    internal const bool IsPublicRelease = false;

    /// <summary>
    /// Whether this build is a prerelease.
    /// </summary>
    internal const bool IsPrerelease = false;

    /// <summary>
    /// The commit hash of the current git checkout.
    /// </summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

    /// <summary>
    /// The date the last commit to the current git checkout.
    /// </summary>
    internal static readonly DateTime GitCommitDate = new DateTime(638197397360000000L, DateTimeKind.Utc);

    /// <summary>
    /// The name assigned to this assembly.
    /// </summary>
    internal const string AssemblyName = "ValteMex.Orion.ServiceDirectory";

    /// <summary>
    /// The root namespace of this assembly.
    /// </summary>
    internal const string RootNamespace = "ValteMex.Orion.ServiceDirectory";
}
#pragma warning restore
