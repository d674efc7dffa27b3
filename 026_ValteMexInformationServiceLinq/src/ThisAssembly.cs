#pragma warning disable

using System;
using System.Reflection;

/// <summary>
/// Provides programmatic access to non-public metadata about this assembly.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
	/// <summary>
	/// The version of the assembly.
	/// </summary>
	internal const string AssemblyVersion = "2023.2.0.0";

	/// <summary>
	/// The binary version of the assembly.
	/// May differ from the public version for preview or other special kinds of builds.
	/// </summary>
	internal const string AssemblyFileVersion = "2023.2.1.2035";

	/// <summary>
	/// The informational version of the assembly.
	/// May include semver information and build metadata along with the public version of the assembly.
	/// </summary>
	internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";

	/// <summary>
	/// The received name of the assembly: "ValteMex.InformationService.Linq".
	/// </summary>
	internal const string AssemblyName = "ValteMex.InformationService.Linq";

	/// <summary>
	/// The title of the assembly, typically for display on download screens.
	/// </summary>
	internal const string AssemblyTitle = "ValteMex.InformationService.Linq";

	/// <summary>
	/// The build configuration ("Debug" or "Release") of the assembly.
	/// </summary>
	internal const string AssemblyConfiguration =
#if DEBUG
		"Debug";
#else
		"Release";
#endif

	/// <summary>
	/// The root namespace of the project.
	/// </summary>
	internal const string RootNamespace = "ValteMex.InformationService.Linq";

	/// <summary>
	/// Whether this build is a prerelease build.
	/// </summary>
	internal const bool IsPrerelease = false;

	/// <summary>
	/// Whether this build is a public release.
	/// </summary>
	internal const bool IsPublicRelease = false;

	/// <summary>
	/// The git commit ID from which this assembly was built.
	/// </summary>
	internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

	/// <summary>
	/// The date of the git commit from which this assembly was built.
	/// </summary>
	internal static readonly System.DateTime GitCommitDate = new DateTime(638197397360000000L, DateTimeKind.Utc);
}
