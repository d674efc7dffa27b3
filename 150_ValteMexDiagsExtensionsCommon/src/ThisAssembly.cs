using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Exposes build-time information about the current assembly.
/// </summary>
[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.3.37.35081")]
[ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    /// <summary>
    /// The version of the current assembly.
    /// </summary>
    internal const string AssemblyVersion = "2.0.0.0";

    /// <summary>
    /// The file version of the current assembly.
    /// </summary>
    internal const string AssemblyFileVersion = "2.0.41.121";

    /// <summary>
    /// The informational version of the current assembly.
    /// </summary>
    internal const string AssemblyInformationalVersion = "2.0.41+7900857eb5";

    /// <summary>
    /// The full name of the current assembly.
    /// </summary>
    internal const string AssemblyName = "ValteMex.Diags.Extensions.Common";

    /// <summary>
    /// The title of the current assembly.
    /// </summary>
    internal const string AssemblyTitle = "ValteMex.Diags.Extensions.Common";

    /// <summary>
    /// The build configuration of the current assembly.
    /// </summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>
    /// The git commit id of the current assembly.
    /// </summary>
    internal const string GitCommitId = "7900857eb5c5ef3e78a6297f4ea5b1a16ab12372";

    /// <summary>
    /// The time that the commit represented by <see cref="GitCommitId"/> was committed.
    /// </summary>
    internal static readonly System.DateTime GitCommitDate = new System.DateTime(637867396950000000L, System.DateTimeKind.Utc);

    /// <summary>
    /// Whether this is a public release or not.
    /// </summary>
    internal const bool IsPublicRelease = true;

    /// <summary>
    /// A value indicating whether the repo that produced this assembly has uncommitted/unpublished changes.
    /// </summary>
    internal const bool IsPrerelease = false;

    /// <summary>
    /// The root namespace of this project.
    /// </summary>
    internal const string RootNamespace = "ValteMex.Diags.Extensions.Common";
}
