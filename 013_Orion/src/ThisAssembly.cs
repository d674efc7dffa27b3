/*
 * Build metadata for the assembly, held as compile-time constants for the configuration, version
 * strings, name, title, root namespace, source commit identifier and release flags.
 */
using System;

[global::System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
  internal const string AssemblyConfiguration = "Release";
  internal const string AssemblyFileVersion = "2023.2.1.2035";
  internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
  internal const string AssemblyName = "ValteMex.Orion.Channels";
  internal const string AssemblyTitle = "ValteMex.Orion.Channels";
  internal const string AssemblyVersion = "2023.2.0.0";
  internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";
  internal const bool IsPrerelease = false;
  internal const bool IsPublicRelease = false;
  internal const string RootNamespace = "ValteMex.Orion.Channels";
  /// <summary>
  /// This value is static readonly rather than const because a DateTime cannot be a constant; it is
  /// built from a tick count with Utc kind, so it needs no time-zone conversion.
  /// </summary>
  internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(638197397360000000, global::System.DateTimeKind.Utc);
}
