#pragma warning disable // Generated file, don't want to edit.
#nullable disable warnings

using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

/// <summary>
/// Provides access to the version control metadata of the source code that this assembly was built from.
/// </summary>
[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    /// <summary>
    /// The configuration of the assembly.
    /// </summary>
    internal const string AssemblyConfiguration = "Release";
    /// <summary>
    /// The file version of the assembly.
    /// </summary>
    internal const string AssemblyFileVersion = "2023.2.1.2035";
    /// <summary>
    /// The informational version of the assembly.
    /// </summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
    /// <summary>
    /// The name of the assembly.
    /// </summary>
    internal const string AssemblyName = "ValteMex.Interfaces.Discovery.Strings";
    /// <summary>
    /// The title of the assembly.
    /// </summary>
    internal const string AssemblyTitle = "ValteMex.Interfaces.Discovery.Strings";
    /// <summary>
    /// The version of the assembly.
    /// </summary>
    internal const string AssemblyVersion = "2023.2.0.0";
    /// <summary>
    /// The id of the git commit that this assembly was built from.
    /// </summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";
    /// <summary>
    /// The date of the git commit that this assembly was built from.
    /// </summary>
    internal static readonly DateTime GitCommitDate = new DateTime(638197397360000000, DateTimeKind.Utc);
    /// <summary>
    /// A value indicating whether the version is a prerelease.
    /// </summary>
    internal const bool IsPrerelease = false;
    /// <summary>
    /// A value indicating whether the build is a public release.
    /// </summary>
    internal const bool IsPublicRelease = false;
    /// <summary>
    /// The root namespace of all public identifiers in the source assembly.
    /// </summary>
    internal const string RootNamespace = "ValteMex.Interfaces.Discovery.Strings";
}
