/// <summary>
/// Provides strongly-typed constants for values found in MSBuild items or properties.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
static partial class ThisAssembly {
	/// <summary>
	/// The version string to use for compiled assemblies: '2023.2.1.2035'
	/// </summary>
	internal const string AssemblyFileVersion = "2023.2.1.2035";

	/// <summary>
	/// The fully composed version info for a build: '2023.2.1.2035+99d44514ee'
	/// </summary>
	internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";

	/// <summary>
	/// The root namespace to use in the default namespace for generated code.
	/// </summary>
	internal const string RootNamespace = @"ValteMex.Orion.Configuration.HttpProxySettings";

	/// <summary>
	/// The assembly version to use in the generated AssemblyInfo.cs file.
	/// </summary>
	internal const string AssemblyVersion = @"2023.2.0.0";

	/// <summary>
	/// The assembly name to use in the generated AssemblyInfo.cs file.
	/// </summary>
	internal const string AssemblyName = @"ValteMex.Orion.Configuration.HttpProxySettings";

	/// <summary>
	/// The assembly configuration value to include in the AssemblyConfigurationAttribute.
	/// </summary>
	internal const string AssemblyConfiguration = @"Release";

	/// <summary>
	/// The assembly title to include in the AssemblyTitleAttribute.
	/// </summary>
	internal const string AssemblyTitle = @"ValteMex.Orion.Configuration.HttpProxySettings";

	/// <summary>
	/// Gets the Git commit ID for the project. Will be all zeros for builds where not all files belong to a certain Git repository.
	/// </summary>
	internal const string GitCommitId = @"99d44514eecf8384fe192f71f8997a4b8ebb8499";

	/// <summary>
	/// Gets the date of the Git commit for the project. Will be January 1, year 1 for builds where not all files belong to a certain Git repository.
	/// </summary>
	internal static readonly global::System.DateTime GitCommitDate = new System.DateTime(638197397360000000L, global::System.DateTimeKind.Utc);

	/// <summary>
	/// Gets a value indicating whether this is a public release.
	/// </summary>
	internal const bool IsPublicRelease = @"false" == "true";

	/// <summary>
	/// Gets a value indicating whether this is a prerelease build.
	/// </summary>
	internal const bool IsPrerelease = false;
}
