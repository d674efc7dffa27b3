using System.Diagnostics.CodeAnalysis;
using System.CodeDom.Compiler;

[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    /// <summary>
    /// The commit ID for the source code that produced this build.
    /// </summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

    /// <summary>
    /// The commit date for the source code that produced this build.
    /// </summary>
    internal static readonly System.DateTime GitCommitDate = new System.DateTime(638197397360000000, System.DateTimeKind.Utc);

    /// <summary>
    /// The build configuration used when customizing the build. Typically <c>Debug</c> or <c>Release</c>.
    /// </summary>
    internal const string AssemblyConfiguration = "Release";

    internal const bool IsPublicRelease = false;
    internal const bool IsPrerelease = false;

    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
    internal const string AssemblyTitle = "ValteMex.Orion.TopologyDiagnostics.Strings";
    internal const string AssemblyName = "ValteMex.Orion.TopologyDiagnostics.Strings";
    internal const string AssemblyVersion = "2023.2.0.0";
    internal const string AssemblyFileVersion = "2023.2.1.2035";

    internal const string RootNamespace = "ValteMex.Orion.TopologyDiagnostics.Strings";
}
