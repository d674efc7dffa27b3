#nullable enable
using System;

#pragma warning disable 1591
#pragma warning disable CS1591

[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    /// <summary>
    /// The commit date of the head commit when this assembly was compiled, if
    /// known.
    /// </summary>
    internal static readonly DateTime GitCommitDate = new DateTime(638197397360000000L, DateTimeKind.Utc);

    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
    internal const string AssemblyName = "ValteMex.Orion.Orchestrators.VeloCloud.Strings";
    internal const string AssemblyTitle = "ValteMex.Orion.Orchestrators.VeloCloud.Strings";
    internal const string AssemblyVersion = "2023.2.0.0";
    internal const string AssemblyFileVersion = "2023.2.1.2035";
    internal const string AssemblyConfiguration = "Release";
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";
    internal const bool IsPrerelease = false;
    internal const bool IsPublicRelease = false;
    internal const string RootNamespace = "ValteMex.Orion.Orchestrators.VeloCloud.Strings";
}
