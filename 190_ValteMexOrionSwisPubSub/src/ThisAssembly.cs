[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
	/// <summary>
	/// The commit ID for the source used to build this assembly.
	/// </summary>
	internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

	/// <summary>
	/// The date of the commit identified by <see cref="GitCommitId" />.
	/// </summary>
	internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(638197397360000000, global::System.DateTimeKind.Utc);

	/// <summary>
	/// The full product version (e.g. "1.2.3-alpha.4+gCommitId").
	/// </summary>
	internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";

	/// <summary>
	/// The file version of this assembly.
	/// </summary>
	internal const string AssemblyFileVersion = "2023.2.1.2035";

	/// <summary>
	/// The name of this assembly.
	/// </summary>
	internal const string AssemblyName = "ValteMex.Orion.Swis.PubSub";

	/// <summary>
	/// The title of the assembly.
	/// </summary>
	internal const string AssemblyTitle = "ValteMex.Orion.Swis.PubSub";

	/// <summary>
	/// Gets a value indicating whether this is a public release build.
	/// </summary>
	internal const bool IsPublicRelease = false;

	/// <summary>
	/// Gets a value indicating whether this is a prerelease build.
	/// </summary>
	internal const bool IsPrerelease = false;

	/// <summary>
	/// Gets the configuration ("Debug" or "Release").
	/// </summary>
	internal const string AssemblyConfiguration = "Release";

	/// <summary>
	/// The version of this assembly.
	/// </summary>
	internal const string AssemblyVersion = "2023.2.0.0";

	/// <summary>
	/// The root namespace of this project.
	/// </summary>
	internal const string RootNamespace = "ValteMex.Orion.Swis.PubSub";
}
