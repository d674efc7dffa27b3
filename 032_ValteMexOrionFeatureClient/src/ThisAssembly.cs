#pragma warning disable
/// <summary>
/// The version details for the <see cref="ValteMex.Orion.Feature.Client"/> assembly.
/// </summary>
#pragma warning restore
[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    /// <summary>
    /// The informational version (with git metadata). This value is the full version found in <see cref="AssemblyInformationalVersionAttribute"/>.
    /// </summary>
	internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
	
    /// <summary>
    /// The file version for the this project.
    /// </summary>
	internal const string AssemblyFileVersion = "2023.2.1.2035";

    /// <summary>
    /// The assembly version for the this project.
    /// </summary>
	internal const string AssemblyVersion = "2023.2.0.0";

    /// <summary>
    /// The value of the MSBuild Configuration property.
    /// </summary>
	internal const string AssemblyConfiguration = "Release";

    /// <summary>
    /// The value of the AssemblyName MSBuild property.
    /// </summary>
	internal const string AssemblyName = "ValteMex.Orion.Feature.Client";

    /// <summary>
    /// The value of the AssemblyTitle MSBuild property.
    /// </summary>
	internal const string AssemblyTitle = "ValteMex.Orion.Feature.Client";

    /// <summary>
    /// The value of the RootNamespace MSBuild property.
    /// </summary>
	internal const string RootNamespace = "ValteMex.Orion.Feature.Client";

    /// <summary>
    /// The UTC date of the Git commit that produced this assembly.
    /// </summary>
	internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(638197397360000000L, global::System.DateTimeKind.Utc);

    /// <summary>
    /// The full Git commit hash that produced this assembly.
    /// </summary>
	internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

    /// <summary>
    /// Indicates whether this is a prerelease version.
    /// </summary>
	internal const bool IsPrerelease = false;

    /// <summary>
    /// Indicates whether this was built by official release pipeline.
    /// </summary>
	internal const bool IsPublicRelease = false;
}
