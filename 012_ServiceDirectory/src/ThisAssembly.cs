using System;

/// <summary>Provides access to the compile-time variables set via MSBuild msbuild.props or code generation.</summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute]
internal static class ThisAssembly
{
    /// <summary>Gets the major/minor/patch version.</summary>
    internal const string AssemblyVersion = "2023.2.0.0";

    /// <summary>
    /// Gets the 4-part assembly/file version number typically used by Windows.
    /// MAJOR.MINOR.PATCH_BUILDNUMBER.
    /// </summary>
    internal const string AssemblyFileVersion = "2023.2.1.2035";

    /// <summary>Gets the full version string that includes the git commit ID.</summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";

    /// <summary>Gets the name of the assembly.</summary>
    internal const string AssemblyName = "ValteMex.ApiProxyFactory.ServiceDirectory";

    /// <summary>Gets the title of the assembly.</summary>
    internal const string AssemblyTitle = "ValteMex.ApiProxyFactory.ServiceDirectory";

    /// <summary>Gets the configuration for the assembly.</summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>Gets the root namespace for the assembly.</summary>
    internal const string RootNamespace = "ValteMex.ApiProxyFactory.ServiceDirectory";

    /// <summary>Gets the value of the git commit id (SHA1) for the source used to build this assembly.</summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

    /// <summary>Gets a value indicating whether this assembly was built as a public release.</summary>
    internal const bool IsPublicRelease = false;

    /// <summary>Gets a value indicating whether the source used to build this assembly was in a pre-release state.</summary>
    internal const bool IsPrerelease = false;

    /// <summary>Gets the timestamp of the git commit.</summary>
    internal static readonly DateTime GitCommitDate = new DateTime(638197397360000000L, DateTimeKind.Utc);
}
