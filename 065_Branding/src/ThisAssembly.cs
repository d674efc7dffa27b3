/// <summary>
/// Provides access to the "ThisAssembly" class which contains build information.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    /// <summary>
    /// The assembly configuration used during build (e.g. "Debug", "Release").
    /// </summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>
    /// The AssemblyFileVersion as specified by the AssemblyFileVersionAttribute.
    /// </summary>
    internal const string AssemblyFileVersion = "2023.2.1.2035";

    /// <summary>
    /// The AssemblyInformationalVersion as specified by the AssemblyInformationalVersionAttribute.
    /// </summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";

    /// <summary>
    /// The simple name of the assembly.
    /// </summary>
    internal const string AssemblyName = "ALDADEX.Orion.Branding";

    /// <summary>
    /// The AssemblyTitle as specified by the AssemblyTitleAttribute..
    /// </summary>
    internal const string AssemblyTitle = "ALDADEX.Orion.Branding";

    /// <summary>
    /// The AssemblyVersion as specified by the AssemblyVersionAttribute.
    /// </summary>
    internal const string AssemblyVersion = "2023.2.0.0";

    /// <summary>
    /// The root namespace of the current project as defined in its project file.
    /// </summary>
    internal const string RootNamespace = "ALDADEX.Orion.Branding";

    /// <summary>
    /// The 40-character Git commit id of the most recent commit
    /// that touched files included in the compilation.
    /// </summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

    /// <summary>
    /// The date of the most recent Git commit.
    /// </summary>
    internal static readonly System.DateTime GitCommitDate = new System.DateTime(638197397360000000L, System.DateTimeKind.Utc);

    /// <summary>
    /// Whether the project is released publicly as OSS, or not.
    /// </summary>
    internal const bool IsPublicRelease = false;

    /// <summary>
    /// Whether the current version is a prerelease.
    /// </summary>
    internal const bool IsPrerelease = false;
}
