using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

[ExcludeFromCodeCoverage]
[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
internal static class ThisAssembly
{
	/// <summary>
	/// The informational version with metadata.
	/// </summary>
	internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
	/// <summary>
	/// The full determined version.
	/// </summary>
	internal const string AssemblyFileVersion = "2023.2.1.2035";
	internal const string AssemblyVersion = "2023.2.0.0";

	/// <summary>
	/// Gets the git commit ID for this build.
	/// </summary>
	internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

	/// <summary>
	/// Gets the git commit date for this build.
	/// </summary>
	internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(638197397360000000L, global::System.DateTimeKind.Utc);

	internal const string AssemblyName = "ValteMex.Orion.ActiveDiagnostics.Alerts";
	/// <summary>
	/// The title fo the project.
	/// </summary>
	internal const string AssemblyTitle = "ValteMex.Orion.ActiveDiagnostics.Alerts";
	/// <summary>
	/// The default namespace of the project.
	/// </summary>
	internal const string RootNamespace = "ValteMex.Orion.ActiveDiagnostics.Alerts";
	/// <summary>
	/// The configuration of the current build (Debug or Release).
	/// </summary>
	internal const string AssemblyConfiguration = "Release";
	/// <summary>
	/// Gets whether the project is public or not.
	/// </summary>
	internal const bool IsPublicRelease = false;
	/// <summary>
	/// Whether the project version is a pre-release (alpha or beta).
	/// </summary>
	internal const bool IsPrerelease = false;
}
