/// <summary>
/// Stamps version information from Nerdbank.Versioning into the produced assembly.
/// </summary>
/// <remarks>
/// This type is not intended to be referenced directly by your code. The source file is just a stamp.
/// </remarks>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute]
internal static class ThisAssembly
{
    /// <summary>
    /// The version string from version.json (including the git commit ID SemVer build metadata when available).
    /// </summary>
    /// <example>2.1.0-rc.1.23419.4+98b571534f</example>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
    /// <summary>
    /// The four-part version such as "3.1.0.0" used for the Version attribute.
    /// </summary>
    /// <example>3.1.0.0</example>
    internal const string AssemblyVersion = "2023.2.0.0";
    /// <summary>
    /// The Win32 four-part version number.
    /// </summary>
    /// <example>3.13.0.1</example>
    internal const string AssemblyFileVersion = "2023.2.1.2035";
    /// <summary>
    /// The assembly configuration generated in the build process.
    /// </summary>
    /// <remarks>
    /// For .NET Framework builds, this is the build configuration like "Debug" or "Release".
    /// For .NET Core builds, this is the build configuration and the target framework, separated by a semicolon,
    /// such as "Debug;netcoreapp3.1" or "Release;net5.0".
    /// </remarks>
    internal const string AssemblyConfiguration = "Release";
    /// <summary>
    /// The assembly name generated in the build process, such as "MyAssembly"
    /// for the file name "MyAssembly.dll".
    /// </summary>
    internal const string AssemblyName = "ValteMex.Data.Entity";
    /// <summary>
    /// The assembly title generated in the build process, such as "My cool assembly".
    /// </summary>
    /// <remarks>
    /// This is the property most closely emulating <see cref="global::System.Reflection.AssemblyTitleAttribute"/> from the standard C# project template.
    /// </remarks>
    internal const string AssemblyTitle = "ValteMex.Data.Entity";
    /// <summary>
    /// The default namespace generated in the build process.
    /// </summary>
    internal const string RootNamespace = "ValteMex.Data";
    /// <summary>
    /// The Git commit hash of the most recent commit.
    /// </summary>
    /// <example>98b57153</example>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";
    /// <summary>
    /// Whether this version is a prerelease version.
    /// </summary>
    internal const bool IsPrerelease = false;
    /// <summary>
    /// Whether this project is declared to be finalized for release.
    /// </summary>
    /// <remarks>
    /// This determines whether stabilization git tags may be applied to announce that the project is finished.
    /// The built NuGet package may still said to be a prerelease if it has been configured to do so.
    /// </remarks>
    internal const bool IsPublicRelease = false;

    /// <summary>
    /// The UTC date of the most recent commit.
    /// </summary>
    internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(638197397360000000L, global::System.DateTimeKind.Utc);
}
