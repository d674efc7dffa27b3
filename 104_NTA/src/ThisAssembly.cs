using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Provides easy access to the properties that got injected into the AssemblyInfo.cs file. For instance ThisAssembly.Version will return the version of the
/// current assembly.
/// </summary>
[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[ExcludeFromCodeCoverage]
[SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1649:FileHeaderFileNameDocumentationMustMatchTypeName", Justification = "This is a generated header file. The header MUST match the content for the header to be relevant.")]
[SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1651:FileHeaderFileNameDocumentationMustMatchOutput", Justification = "This is a generated header file. The header MUST match the content for the header to be relevant.")]
internal static class ThisAssembly
{
    /// <summary>
    /// The version of the NBGV tool used to generate the version information consumed by this project.
    /// </summary>
    internal const string NerdbankGitVersioningTasksVersion = "3.5.119.9565";

    /// <summary>
    /// The configuration in which this assembly was built.
    /// </summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>
    /// The Git object name for the commit from which this build is produced.
    /// </summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

    /// <summary>
    /// The UTC date of the Git commit from which this build is produced.
    /// </summary>
    internal static readonly System.DateTime GitCommitDate = new System.DateTime(638197397360000000L, System.DateTimeKind.Utc);

    /// <summary>
    /// The value of the AssemblyInformationalVersion attribute applied to the assembly.
    /// </summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";

    /// <summary>
    /// The value of the AssemblyVersion attribute applied to the assembly.
    /// </summary>
    internal const string AssemblyVersion = "2023.2.0.0";

    /// <summary>
    /// The value of the AssemblyFileVersion attribute applied to the assembly.
    /// </summary>
    internal const string AssemblyFileVersion = "2023.2.1.2035";

    /// <summary>
    /// The value of the AssemblyTitle attribute applied to the assembly.
    /// </summary>
    internal const string AssemblyTitle = "ValteMex.Orion.ActiveDiagnostics.NTA";

    /// <summary>
    /// The value of the AssemblyName attribute applied to the assembly.
    /// </summary>
    internal const string AssemblyName = "ValteMex.Orion.ActiveDiagnostics.NTA";

    /// <summary>
    /// The value of the RootNamespace MSBuild property.
    /// </summary>
    internal const string RootNamespace = "ValteMex.Orion.ActiveDiagnostics.NTA";

    /// <summary>
    /// A value indicating whether the build is intended for public release.
    /// </summary>
    internal const bool IsPublicRelease = false;

    /// <summary>
    /// Whether the build was on a "pre-release" build.
    /// </summary>
    internal const bool IsPrerelease = false;
}
