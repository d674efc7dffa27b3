[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    /// <summary>
    /// The version of the assembly without gitinfo or prerelease tags. e.g. 1.2.3.3276
    /// </summary>
    internal const string AssemblyFileVersion = "2023.2.1.2035";

    /// <summary>
    /// The version of the assembly without any gitinfo tags. e.g. 1.2.3-alpha.1
    /// </summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";

    /// <summary>
    /// The full Git commit hash code used to build this assembly.
    /// </summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

    /// <summary>
    /// The date of the Git commit used to build this assembly.
    /// </summary>
    internal static readonly System.DateTime GitCommitDate = new System.DateTime(638197397360000000L, System.DateTimeKind.Utc);

    /// <summary>
    /// A value indicating whether the release build is a prerelease.
    /// </summary>
    internal const bool IsPrerelease = false;

    /// <summary>
    /// A value indicating whether the current build is running in a public context.
    /// </summary>
    internal const bool IsPublicRelease = false;

    /// <summary>
    /// The configuration of this assembly (e.g. "Debug" or "Release").
    /// </summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>
    /// The name of the assembly.
    /// </summary>
    internal const string AssemblyName = "ValteMex.Shared.Strings";

    /// <summary>
    /// The simple name of the assembly.
    /// </summary>
    internal const string AssemblyTitle = "ValteMex.Shared.Strings";

    /// <summary>
    /// The version of the assembly. The version number is used by the .NET runtime when binding to a strong-named assembly.
    /// </summary>
    internal const string AssemblyVersion = "2023.2.0.0";

    /// <summary>
    /// The root namespace of the project.
    /// </summary>
    internal const string RootNamespace = "ValteMex.Shared.Strings";
}
