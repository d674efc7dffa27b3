using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// A simple static class that exposes project-relative constants.
/// </summary>
[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    /// <summary>
    /// The commit date from git.
    /// </summary>
    internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(638197397360000000L, global::System.DateTimeKind.Utc);

    /// <summary>
    /// The commit ID of the source code Git repo that the assembly was built from.
    /// </summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

    /// <summary>
    /// The Configuration constant
    /// </summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>
    /// The AssemblyFileVersion constant
    /// </summary>
    internal const string AssemblyFileVersion = "2023.2.1.2035";

    /// <summary>
    /// The AssemblyInformationalVersion constant
    /// </summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";

    /// <summary>
    /// The AssemblyName constant
    /// </summary>
    internal const string AssemblyName = "ValteMex.Orion.ActiveDiagnostics.Common";

    /// <summary>
    /// The AssemblyTitle constant
    /// </summary>
    internal const string AssemblyTitle = "ValteMex.Orion.ActiveDiagnostics.Common";

    /// <summary>
    /// The AssemblyVersion constant
    /// </summary>
    internal const string AssemblyVersion = "2023.2.0.0";

    /// <summary>
    /// The IsPrerelease constant
    /// </summary>
    internal const bool IsPrerelease = false;

    /// <summary>
    /// The IsPublicRelease constant
    /// </summary>
    internal const bool IsPublicRelease = false;

    /// <summary>
    /// The RootNamespace constant
    /// </summary>
    internal const string RootNamespace = "ValteMex.Orion.ActiveDiagnostics.Common";
}
