using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

/// <summary>Provides assembly version and build-specific information, taken from the Nerdbank.GitVersioning NuGet package.</summary>
[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565"), ExcludeFromCodeCoverage]
static class ThisAssembly
{
	/// <summary>The version string as indicated in the assembly. Typically contains just 3 of the 4 version elements (excludes build).</summary>
	internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";

	/// <summary>The assembly-file version as specified in the assembly. Always contains 4 elements (includes build) and can be assigned to <see cref="Version" />.</summary>
	internal const string AssemblyFileVersion = "2023.2.1.2035";

	/// <summary>The assembly version specified in the assembly, which may not match the assembly filename.</summary>
	internal const string AssemblyVersion = "2023.2.0.0";

	/// <summary>The Git commit ID of the source code used to build the assembly.</summary>
	internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

	/// <summary>The date of the Git commit that built the assembly.</summary>
	internal static readonly DateTime GitCommitDate = new DateTime(638197397360000000, DateTimeKind.Utc);

	/// <summary>The name of the assembly without extension.</summary>
	internal const string AssemblyName = "ValteMex.Database.Client";

	/// <summary>The title configured for this assembly.</summary>
	internal const string AssemblyTitle = "ValteMex.Database.Client";

	/// <summary>The root namespace inferred for this project.</summary>
	internal const string RootNamespace = "ValteMex.Database.Client";

	/// <summary>The build configuration (e.g. Debug, Release) of the assembly.</summary>
	internal const string AssemblyConfiguration = "Release";

	/// <summary>Whether this build includes uncommitted changes.</summary>
	internal const bool IsPrerelease = false;

	/// <summary>Whether the build is from a particular branch as part of the public NuGet release process. Can be <c>null</c> if undeterminable.</summary>
	internal const bool IsPublicRelease = false;
}
