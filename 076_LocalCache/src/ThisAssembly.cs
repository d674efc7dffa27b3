using System;

[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
static class ThisAssembly {

	/// <summary>
	/// The version to use for the assembly and file version.
	/// </summary>
	/// <remarks>
	/// This is not a complete version identifier. Please also consult <see cref="AssemblyInformationalVersion" />.
	/// </remarks>
	internal const string AssemblyVersion = "2023.2.0.0";
	/// <summary>
	/// The git commit ID of the source code that this assembly was built from.
	/// </summary>
	internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

	/// <summary>
	/// The date of the git commit ID of the source code that this assembly was built from.
	/// </summary>
	internal static readonly DateTime GitCommitDate = new DateTime(638197397360000000L, DateTimeKind.Utc);

	/// <summary>
	/// The name of the assembly.
	/// </summary>
	internal const string AssemblyName = "ValteMex.ServiceDirectory.LocalCache";

	/// <summary>
	/// The title of the assembly.
	/// </summary>
	internal const string AssemblyTitle = AssemblyName;

	/// <summary>
	/// The root namespace of this project.
	/// </summary>
	internal const string RootNamespace = "ValteMex.ServiceDirectory.LocalCache";

	/// <summary>
	/// Whether this build originated from a public source.
	/// </summary>
	internal const bool IsPublicRelease = false;

	/// <summary>
	/// Whether this build is a prerelease.
	/// </summary>
	internal const bool IsPrerelease = false;

	/// <summary>
	/// The build configuration in which this binary was produced.
	/// </summary>
	internal const string AssemblyConfiguration = "Release";

	/// <summary>
	/// A dotted quad assembly file version that is always "2023.2.1.2035".
	/// </summary>
	internal const string AssemblyFileVersion = "2023.2.1.2035";

	/// <summary>
	/// The full semver 1.0.1 string from NerdBank.GitVersioning for this assembly.
	/// </summary>
	/// <remarks>
	/// This is the most accurate version information available.
	/// It may contain information about the build number, git commit ID, git version height, a prerelease tag, or little at all!
	/// </remarks>
	internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
}
