using System;
using System.Diagnostics.CodeAnalysis;

[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
	/// <summary>
	/// Gets the configuration for the project that produced this assembly.
	/// </summary>
	internal const string AssemblyConfiguration = "Release";

	/// <summary>
	/// Gets the Git commit ID from which this assembly was built.
	/// </summary>
	internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

	/// <summary>
	/// Gets the commit date of the Git commit from which this assembly was built.
	/// </summary>
	internal readonly static DateTime GitCommitDate = new DateTime(638197397360000000, DateTimeKind.Utc);

	/// <summary>
	/// Gets the Major.Minor.Build portion of the file version for the assembly.
	/// </summary>
	internal const string AssemblyFileVersion = "2023.2.1.2035";

	/// <summary>
	/// Gets the full string of the Assembly Informational Version.
	/// </summary>
	internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";

	/// <summary>
	/// Gets the value of the AssemblyTitle attribute of the assembly.
	/// </summary>
	internal const string AssemblyTitle = "ValteMex.Orion.FluentSqlClientProxy";

	/// <summary>
	/// Gets the version of the Common Language Runtime (CLR) required to use the assembly.
	/// </summary>
	internal const string AssemblyVersion = "2023.2.0.0";

	/// <summary>
	/// Gets the name of the root namespace of this project.
	/// </summary>
	internal const string RootNamespace = "ValteMex.Orion.FluentSqlClientProxy";

	/// <summary>
	/// Gets the value of this assembly's AssemblyName attribute.
	/// </summary>
	internal const string AssemblyName = "ValteMex.Orion.FluentSqlClientProxy";

	/// <summary>
	/// Indicates whether this is assembly is built from source code with local modifications or built from the same commit ID as the official release.
	/// </summary>
	internal const bool IsPrerelease = false;

	/// <summary>
	/// Indicates whether this assembly was built with the official build process (as opposed to a developer build).
	/// </summary>
	internal const bool IsPublicRelease = false;
}
