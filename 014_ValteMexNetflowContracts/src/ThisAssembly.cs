#pragma warning disable
/// <summary>
/// Provides information about the behavior of the build with respect to the containing source code,
/// such as whether the build is considered a public release build or a prerelease build.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static partial class ThisAssembly
{
    /// <summary>Gets the commit ID for the HEAD commit.</summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";
}
/// <summary>
/// Provides information about the behavior of the build with respect to the containing source code,
/// such as whether the build is considered a public release build or a prerelease build.
/// </summary>
internal static partial class ThisAssembly
{
    /// <summary>
    /// The informational version string.
    /// </summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
}
/// <summary>
/// Provides information about the behavior of the build with respect to the containing source code,
/// such as whether the build is considered a public release build or a prerelease build.
/// </summary>
internal static partial class ThisAssembly
{
    /// <summary>
    /// The date the HEAD commit was authored.
    /// </summary>
    internal static readonly System.DateTime GitCommitDate = new System.DateTime(638197397360000000, System.DateTimeKind.Utc);
}
/// <summary>
/// Provides information about the behavior of the build with respect to the containing source code,
/// such as whether the build is considered a public release build or a prerelease build.
/// </summary>
internal static partial class ThisAssembly
{
    /// <summary>
    /// The file version.
    /// </summary>
    internal const string AssemblyFileVersion = "2023.2.1.2035";
}
/// <summary>
/// Provides information about the behavior of the build with respect to the containing source code,
/// such as whether the build is considered a public release build or a prerelease build.
/// </summary>
internal static partial class ThisAssembly
{
    /// <summary>
    /// The name of the project or document.
    /// </summary>
    internal const string AssemblyName = "ValteMex.Netflow.Contracts";
}
/// <summary>
/// Provides information about the behavior of the build with respect to the containing source code,
/// such as whether the build is considered a public release build or a prerelease build.
/// </summary>
internal static partial class ThisAssembly
{
    /// <summary>
    /// The display title of the project.
    /// </summary>
    internal const string AssemblyTitle = "ValteMex.Netflow.Contracts";
}
/// <summary>
/// Provides information about the behavior of the build with respect to the containing source code,
/// such as whether the build is considered a public release build or a prerelease build.
/// </summary>
internal static partial class ThisAssembly
{
    /// <summary>
    /// The version number.
    /// </summary>
    internal const string AssemblyVersion = "2023.2.0.0";
}
/// <summary>
/// Provides information about the behavior of the build with respect to the containing source code,
/// such as whether the build is considered a public release build or a prerelease build.
/// </summary>
internal static partial class ThisAssembly
{
    /// <summary>
    /// The build configuration.
    /// </summary>
    internal const string AssemblyConfiguration = "Release";
}
/// <summary>
/// Provides information about the behavior of the build with respect to the containing source code,
/// such as whether the build is considered a public release build or a prerelease build.
/// </summary>
internal static partial class ThisAssembly
{
    /// <summary>
    /// A value indicating whether the build configuration is intended for public release.
    /// </summary>
    internal const bool IsPublicRelease = false;
}
/// <summary>
/// Provides information about the behavior of the build with respect to the containing source code,
/// such as whether the build is considered a public release build or a prerelease build.
/// </summary>
internal static partial class ThisAssembly
{
    /// <summary>
    /// A value indicating whether this is a prerelease build.
    /// </summary>
    internal const bool IsPrerelease = false;
}
/// <summary>
/// Provides information about the behavior of the build with respect to the containing source code,
/// such as whether the build is considered a public release build or a prerelease build.
/// </summary>
internal static partial class ThisAssembly
{
    /// <summary>
    /// The default namespace of the project.
    /// </summary>
    internal const string RootNamespace = "ValteMex.Netflow.Contracts";
}
