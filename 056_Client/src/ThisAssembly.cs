using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Exposes information about the build.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    internal const string AssemblyConfiguration = "Release";
    internal const string AssemblyVersion = "2023.2.0.0";
    internal const string AssemblyFileVersion = "2023.2.1.2035";
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";

    internal const string AssemblyName = "ValteMex.ServiceDirectory.Client";
    internal const string AssemblyTitle = "ValteMex.ServiceDirectory.Client";
    internal const string RootNamespace = "ValteMex.ServiceDirectory.Client";

    /// <summary>Gets the Git SHA1 commit ID.</summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

    /// <summary>Gets the Git commit date.</summary>
    internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(638197397360000000, global::System.DateTimeKind.Utc);

    internal const bool IsPublicRelease = false;
    internal const bool IsPrerelease = false;
}
