using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

/// <summary>Provides quick access to assembly-level, source-generated information.</summary>
[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[ExcludeFromCodeCoverage]
static class ThisAssembly
{
	/// <summary>The assembly's "Configuration" string.</summary>
	internal const string AssemblyConfiguration = "Release";

	/// <summary>
	/// The assembly's file version.
	/// </summary>
	internal const string AssemblyFileVersion = "2023.2.1.2035";

	/// <summary>The assembly's <see cref="System.Reflection.AssemblyInformationalVersionAttribute" />.</summary>
	internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";

	/// <summary>The assembly's name.</summary>
	internal const string AssemblyName = "ValteMex.Orion.Swis.SchemaProvider";

	/// <summary>The assembly's "Title" string.</summary>
	internal const string AssemblyTitle = "ValteMex.Orion.Swis.SchemaProvider";

	/// <summary>The assembly's "Version".</summary>
	internal const string AssemblyVersion = "2023.2.0.0";

	/// <summary>The date of the last commit to the repo.</summary>
	internal static readonly DateTime GitCommitDate = new DateTime(638197397360000000L, DateTimeKind.Utc);

	/// <summary>The SHA-1 commit ID of HEAD when this was built.</summary>
	internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

	/// <summary>Indicates whether this release was built on a public build server.</summary>
	internal const bool IsPublicRelease = false;

	/// <summary>Indicates whether this is a prerelease build.</summary>
	internal const bool IsPrerelease = false;

	/// <summary>The project's root namespace.</summary>
	internal const string RootNamespace = "ValteMex.Orion.Swis.SchemaProvider";
}
