#pragma warning disable 1591

using global::System;

[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
	/// <summary>
	/// Gets the version of the assembly.
	/// </summary>
	internal const string AssemblyVersion = "2023.2.0.0";

	/// <summary>
	/// Gets the file version of the assembly.
	/// </summary>
	internal const string AssemblyFileVersion = "2023.2.1.2035";

	/// <summary>
	/// Gets the informational version of the assembly.
	/// </summary>
	internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";

	/// <summary>
	/// Gets the name of the assembly.
	/// </summary>
	internal const string AssemblyName = "ValteMex.Serialization";

	/// <summary>
	/// Gets the title of the assembly.
	/// </summary>
	internal const string AssemblyTitle = "ValteMex.Serialization";

	/// <summary>
	/// Gets the configuration of the assembly (Debug, Release, etc.).
	/// </summary>
	internal const string AssemblyConfiguration = "Release";

	/// <summary>
	/// The commit ID from which this build was created.
	/// </summary>
	internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

	/// <summary>
	/// The date of the commit from which this build was created.
	/// </summary>
	internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(638197397360000000L, global::System.DateTimeKind.Utc);

	/// <summary>
	/// Gets the value indicating whether this build is a publicly released build.
	/// </summary>
	internal const bool IsPublicRelease = false;

	/// <summary>
	/// Gets the value indicating whether this build is a prerelease build.
	/// </summary>
	internal const bool IsPrerelease = false;

	/// <summary>
	/// The root namespace of this project.
	/// </summary>
	internal const string RootNamespace = "ValteMex.Serialization";
}
#pragma warning restore 1591
