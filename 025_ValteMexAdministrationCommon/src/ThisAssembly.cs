using System;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Provides programmatic access to the assembly info.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
  /// <summary>
  /// The version of the assembly as given by MSBuild.
  /// </summary>
  internal const string AssemblyVersion = "2023.2.0.0";
  /// <summary>
  /// The file version of the assembly.
  /// </summary>
  internal const string AssemblyFileVersion = "2023.2.1.2035";
  /// <summary>
  /// The informational version of the assembly.
  /// </summary>
  internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
  /// <summary>
  /// The value of the MSBuild $(Configuration) property as given by the Visual Studio project system.
  /// </summary>
  internal const string AssemblyConfiguration = "Release";
  /// <summary>
  /// The value of the MSBuild $(AssemblyName) property as given by the Visual Studio project system.
  /// </summary>
  internal const string AssemblyName = "ValteMex.Administration.Common";
  /// <summary>
  /// The value of the MSBuild $(AssemblyTitle) property as given by the Visual Studio project system.
  /// </summary>
  internal const string AssemblyTitle = "ValteMex.Administration.Common";
  /// <summary>
  /// The value of the MSBuild $(RootNamespace) property as given by the Visual Studio project system.
  /// </summary>
  internal const string RootNamespace = "ValteMex.Administration.Common";
  /// <summary>
  /// Whether this build is a prerelease.
  /// </summary>
  internal const bool IsPrerelease = false;
  /// <summary>
  /// Whether this build is a public release.
  /// </summary>
  internal const bool IsPublicRelease = false;
  /// <summary>
  /// The commit ID of the Git commit that this assembly was built from.
  /// </summary>
  internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";
  /// <summary>
  /// The date of the commit that this assembly was built from.
  /// Unlike <see cref="DateTime.Kind"/>, the value is always <see cref="DateTimeKind.Utc"/>.
  /// </summary>
  internal static readonly DateTime GitCommitDate = new DateTime(638197397360000000, DateTimeKind.Utc);
}
