using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[ExcludeFromCodeCoverage]
static class ThisAssembly
{
    /// <summary>The version number of the assembly.</summary>
    internal const string AssemblyVersion = "2023.2.0.0";

    /// <summary>The version number of the assembly.</summary>
    internal const string AssemblyFileVersion = "2023.2.1.2035";

    /// <summary>
    /// The informational version of the assembly.
    /// This includes the full semver, git commit information where applicable, and source code file hashes.
    /// </summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";

    /// <summary>The build configuration.</summary>
    internal const string AssemblyConfiguration = "Release";
    /// <summary>The title of this assembly.</summary>
    internal const string AssemblyTitle = "ValteMex.Licensing.Framework";
    /// <summary>The root namespace of this assembly.</summary>
    internal const string RootNamespace = "ValteMex.Licensing.Framework";
    /// <summary>The name of this assembly.</summary>
    internal const string AssemblyName = "ValteMex.Licensing.Framework";

    /// <summary>The git revision control identifier of the source code used to build this assembly, if available.</summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

    /// <summary>The committer date of the HEAD commit from which this assembly was built, if available.</summary>
    internal static readonly DateTime GitCommitDate = new DateTime(638197397360000000, DateTimeKind.Utc);

    /// <summary>Whether this assembly was built from a pre-release version of the source code.</summary>
    internal const bool IsPrerelease = false;

    /// <summary>Whether this was built in a public CI environment that underwent a public review process before being merged to the `main` branch or `v*` release branch.</summary>
    internal const bool IsPublicRelease = false;
}
