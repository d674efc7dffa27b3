using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Provides programmatic access to information that may be embedded in this assembly.
/// </summary>
[ExcludeFromCodeCoverage]
[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
internal static class ThisAssembly
{
    /// <summary>
    /// The build configuration (e.g. "Debug" or "Release") produced by this compilation.
    /// </summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>
    /// The value of the <see cref="System.Reflection.AssemblyFileVersionAttribute"/> on the compiled assembly.
    /// </summary>
    internal const string AssemblyFileVersion = "2023.2.1.2035";

    /// <summary>
    /// The value of the <see cref="System.Reflection.AssemblyInformationalVersionAttribute"/> on the compiled assembly.
    /// </summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";

    /// <summary>
    /// The value of the <see cref="System.Reflection.AssemblyName"/> on the compiled assembly.
    /// </summary>
    internal const string AssemblyName = "ValteMex.ServiceDirectory.Contract";

    /// <summary>
    /// The value of the <see cref="System.Reflection.AssemblyTitleAttribute"/> on the compiled assembly.
    /// </summary>
    internal const string AssemblyTitle = "ValteMex.ServiceDirectory.Contract";

    /// <summary>
    /// The value of the <see cref="System.Reflection.AssemblyVersionAttribute"/> on the compiled assembly.
    /// </summary>
    internal const string AssemblyVersion = "2023.2.0.0";

    /// <summary>
    /// The full Git commit ID for the current source code for this compilation.
    /// </summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

    /// <summary>
    /// The UTC timestamp of the latest Git commit in this repo.
    /// </summary>
    internal static readonly DateTime GitCommitDate = new DateTime(638197397360000000, DateTimeKind.Utc);

    /// <summary>
    /// A value indicating whether this build was produced by a build that considered itself public.
    /// </summary>
    internal const bool IsPublicRelease = false;

    /// <summary>
    /// A value indicating whether these sources have modifications that have not yet been committed to the repo.
    /// </summary>
    internal const bool IsPrerelease = false;

    /// <summary>
    /// The name of the project that is used as the root namespace.
    /// </summary>
    internal const string RootNamespace = "ValteMex.ServiceDirectory.Contract";
}
