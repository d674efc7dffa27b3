using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Provides programmatic access to property values that were set in the project that produced this assembly.
/// </summary>
[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    /// <summary>The repository commit ID from which this project was built.</summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";
    /// <summary>The date of the commit identified by <see cref="GitCommitId"/>.</summary>
    internal static readonly DateTime GitCommitDate = new DateTime(638197397360000000, DateTimeKind.Utc);
    /// <summary>The value of the MSBuild MSBuildProjectName property of this project.</summary>
    internal const string AssemblyName = "ValteMex.Administration.ProductCatalog.Model";
    /// <summary>The value of the MSBuild AssemblyInformationalVersion property of this project.</summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
    /// <summary>The value of the MSBuild AssemblyFileVersion property of this project.</summary>
    internal const string AssemblyFileVersion = "2023.2.1.2035";
    /// <summary>The value of the MSBuild AssemblyVersion property of this project.</summary>
    internal const string AssemblyVersion = "2023.2.0.0";
    /// <summary>The value of the MSBuild RootNamespace property of this project.</summary>
    internal const string RootNamespace = "ValteMex.Administration.ProductCatalog.Model";
    /// <summary>The value of the MSBuild AssemblyTitle property of this project.</summary>
    internal const string AssemblyTitle = "ValteMex.Administration.ProductCatalog.Model";
    /// <summary>The value of the MSBuild Configuration property of this project.</summary>
    internal const string AssemblyConfiguration = "Release";
    /// <summary>The value of the MSBuild PublicRelease property of this project.</summary>
    internal const bool IsPublicRelease = false;
    /// <summary>The value of the MSBuild Prerelease property of this project.</summary>
    internal const bool IsPrerelease = false;
}
