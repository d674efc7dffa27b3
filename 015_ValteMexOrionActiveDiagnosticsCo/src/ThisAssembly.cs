#pragma warning disable 1591

using System;

[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute()]
internal static class ThisAssembly
{
    internal const string AssemblyConfiguration = "Release";
    internal const string AssemblyFileVersion = "2023.2.1.2035";
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
    internal const string AssemblyName = "ValteMex.Orion.ActiveDiagnostics.Core";
    internal const string AssemblyTitle = "ValteMex.Orion.ActiveDiagnostics.Core";
    internal const string AssemblyVersion = "2023.2.0.0";
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";
    /// <summary>
    /// A DateTime cannot be const, so the commit time is a static readonly field built from UTC
    /// ticks.
    /// </summary>
    internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(638197397360000000, global::System.DateTimeKind.Utc);
    internal const bool IsPrerelease = false;
    internal const bool IsPublicRelease = false;
    internal const string RootNamespace = "ValteMex.Orion.ActiveDiagnostics.Core";
}
