using System.Reflection;
using System.Security;

/// <summary>
/// Constants generated at build time about the current assembly or project.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    internal const string AssemblyConfiguration = "Release";
    /// <summary>
    /// The Assembly version (e.g. "1.0.*" becomes "1.0.389.25198").
    /// </summary>
    internal const string AssemblyVersion = "2023.2.0.0";
    /// <summary>
    /// The Assembly file version (e.g. "1.0.*" becomes "1.0.389.25198").
    /// </summary>
    internal const string AssemblyFileVersion = "2023.2.1.2035";
    /// <summary>
    /// The Assembly informational version (e.g. "1.0.*" becomes "1.0.389.25198").
    /// </summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
    /// <summary>The Assembly title.</summary>
    internal const string AssemblyTitle = "ValteMex.ApiProxyFactory.ServiceDirectory.Contract";
    /// <summary>The root namespace of the assembly.</summary>
    internal const string RootNamespace = "ValteMex.ApiProxyFactory.ServiceDirectory.Contract";
    /// <summary>The Assembly name.</summary>
    internal const string AssemblyName = "ValteMex.ApiProxyFactory.ServiceDirectory.Contract";
    /// <summary>The git commit ID at the time of the build.</summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";
    /// <summary>The git commit date at the time of the build.</summary>
    internal static readonly System.DateTime GitCommitDate = new System.DateTime(638197397360000000L, System.DateTimeKind.Utc);
    /// <summary>
    /// A flag indicating whether this is a prerelease build (<c>true</c>) or a public release build (<c>false</c>).
    /// </summary>
    /// <remarks>
    /// A prerelease build is one that at least one among several conditions are present:
    /// the git repo is dirty (not all files are committed or changes are not staged), there is at least
    /// one integer in the semantic version's prerelease's dot-separated elements, or the semantic version
    /// includes git height and the build is not in public release mode and the git height is non-zero.
    /// </remarks>
    internal const bool IsPrerelease = false;
    /// <summary>
    /// A flag indicating whether this is a public release build (<c>true</c>) or not.
    /// </summary>
    internal const bool IsPublicRelease = false;
}
