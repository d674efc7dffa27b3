[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    /// <summary>
    /// The configuration with which this assembly was built.
    /// </summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>
    /// The last git commit ID for all source files that go into building this assembly, with +dirty suffix if contents of assembly were not committed.
    /// </summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";

    /// <summary>
    /// The file version numbers for the assembly which is used by the OS and is displayed in Explorer.
    /// </summary>
    internal const string AssemblyFileVersion = "2023.2.1.2035";

    /// <summary>
    /// The name of the assembly.
    /// </summary>
    internal const string AssemblyName = "ValteMex.Orion.LogMgmt.Common";

    /// <summary>
    /// The title of this assembly.
    /// </summary>
    internal const string AssemblyTitle = "ValteMex.Orion.LogMgmt.Common";

    /// <summary>
    /// The numeric version number for this assembly.
    /// </summary>
    internal const string AssemblyVersion = "2023.2.0.0";

    /// <summary>
    /// The git commit ID for HEAD at the time of the build of this project.
    /// </summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

    /// <summary>
    /// Whether the build is a pre-release build or not.
    /// </summary>
    internal const bool IsPrerelease = false;

    /// <summary>
    /// Whether the build is a public release build or not.
    /// </summary>
    internal const bool IsPublicRelease = false;

    /// <summary>
    /// The date of the commit denoted by <see cref="GitCommitId"/>, or the date of the build if that information could not be retrieved.
    /// </summary>
    internal static readonly System.DateTime GitCommitDate = new System.DateTime(638197397360000000L, System.DateTimeKind.Utc);

    /// <summary>
    /// The root namespace of all public identifiers in this project.
    /// </summary>
    internal const string RootNamespace = "ValteMex.Orion.LogMgmt.Common";
}
