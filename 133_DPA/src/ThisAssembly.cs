#pragma warning disable 1591

using System;
using System.Reflection;


/// <summary>
/// Provides access to the Git commit data for this assembly.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute()]
internal static class ThisAssembly
{
    /// <summary>
    /// The Git commit ID (SHA1) of the source code corresponding to this assembly.
    /// </summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

    /// <summary>
    /// The date of the Git commit in UTC corresponding to this assembly.
    /// </summary>
    internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(638197397360000000, global::System.DateTimeKind.Utc);

    /// <summary>
    /// These constants describe the build that produced this assembly.
    /// </summary>
    internal const string AssemblyConfiguration = "Release";
    /// <summary>
    /// The file version carries all four parts, while the assembly version keeps only major and
    /// minor with zeros after.
    /// </summary>
    internal const string AssemblyFileVersion = "2023.2.1.2035";
    /// <summary>
    /// The informational version is the file version plus a short commit id after the plus sign.
    /// </summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
    internal const string AssemblyName = "ValteMex.Orion.ActiveDiagnostics.DPA";
    internal const string AssemblyTitle = "ValteMex.Orion.ActiveDiagnostics.DPA";
    internal const string AssemblyVersion = "2023.2.0.0";

    /// <summary>
    /// A value indicating whether the build is determined to be a public release build with respect to the public symbol servers.
    /// </summary>
    internal const bool IsPublicRelease = false;
    /// <summary>
    /// With both flags false, this build counts as neither a public release nor a prerelease.
    /// </summary>
    internal const bool IsPrerelease = false;
    internal const string RootNamespace = "ValteMex.Orion.ActiveDiagnostics.DPA";
}
#pragma warning restore 1591
