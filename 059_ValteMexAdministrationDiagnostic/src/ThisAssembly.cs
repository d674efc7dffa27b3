using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    /// <summary>The name of the configuration (e.g. "Debug" or "Release") that produced this assembly.</summary>
    internal const string AssemblyConfiguration = "Release";
    /// <summary>The informational version of the product.</summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
    /// <summary>The file version.</summary>
    internal const string AssemblyFileVersion = "2023.2.1.2035";
    /// <summary>The assembly title.</summary>
    internal const string AssemblyTitle = "ValteMex.Administration.DiagnosticsService";
    /// <summary>The assembly version.</summary>
    internal const string AssemblyVersion = "2023.2.0.0";

    /// <summary>Gets the product name.</summary>
    internal const string AssemblyName = "ValteMex.Administration.DiagnosticsService";
    /// <summary>Gets the commit ID for the source that produced this assembly.</summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";
    /// <summary>Gets the commit date for the source that produced this assembly.</summary>
    internal static readonly DateTime GitCommitDate = new DateTime(638197397360000000L, DateTimeKind.Utc);
    /// <summary>Gets a value indicating whether the assembly is a public build.</summary>
    internal const bool IsPublicRelease = false;
    /// <summary>Gets a value indicating whether the assembly is a prerelease build.</summary>
    internal const bool IsPrerelease = false;

    /// <summary>The root namespace of the project.</summary>
    internal const string RootNamespace = "ValteMex.Administration.DiagnosticsService";
}
