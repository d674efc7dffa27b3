using System;
using System.CodeDom.Compiler;

/// <summary>
/// Provides access to the Nerdbank.GitVersioning version stamps for this assembly.
/// </summary>
[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
static internal class ThisAssembly
{
	/// <summary>
	/// The commit ID for the source used to build this assembly.
	/// </summary>
	internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

	/// <summary>
	/// The date of the commit identified by <see cref="GitCommitId" />.
	/// </summary>
	internal static readonly DateTime GitCommitDate = new DateTime(638197397360000000, DateTimeKind.Utc);

	/// <summary>
	/// The semantic version for this assembly (may be prerelease).
	/// </summary>
	internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
	/// <summary>
	/// The file version for this assembly, without any prerelease/informational tags. Always numeric.
	/// </summary>
	internal const string AssemblyFileVersion = "2023.2.1.2035";
	/// <summary>
	/// The version number expected for assemblies referencing this one.
	/// </summary>
	internal const string AssemblyVersion = "2023.2.0.0";
	/// <summary>
	/// Whether this build is a public release.
	/// </summary>
	internal const bool IsPublicRelease = false;

	/// <summary>
	/// The root namespace for each project contributing to this assembly.
	/// </summary>
	internal const string RootNamespace = "ValteMex.Orion.MacroProcessor.Strings";

	/// <summary>
	/// The name of the assembly as declared on disk.
	/// </summary>
	internal const string AssemblyName = "ValteMex.Orion.MacroProcessor.Strings";

	/// <summary>
	/// The display name for the assembly.
	/// </summary>
	internal const string AssemblyTitle = "ValteMex.Orion.MacroProcessor.Strings";

	/// <summary>
	/// Whether this build is a prerelease.
	/// </summary>
	internal const bool IsPrerelease = false;

	/// <summary>
	/// Build configuration string (e.g. "Release" or "Debug").
	/// </summary>
	internal const string AssemblyConfiguration = "Release";
}
