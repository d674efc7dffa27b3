using System;


[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    /// <summary>
    /// The version of the source code used in the build.
    /// </summary>
    internal const string
        GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

    /// <summary>
    /// The UTC date of the commit denoted by <see cref="GitCommitId"/>.
    /// </summary>
    internal static readonly DateTime GitCommitDate = new DateTime(638197397360000000, DateTimeKind.Utc);

    /// <summary>
    /// The current version of the assembly.
    /// E.g. 1.2
    /// </summary>
    internal const string AssemblyVersion = "2023.2.0.0";

    /// <summary>
    /// The version of the assembly, as specified to the compiler.
    /// E.g. 1.2.3 or 1.2.3.4
    /// </summary>
    internal const string AssemblyFileVersion = "2023.2.1.2035";

    /// <summary>
    /// The version with git metadata: the git commit and whether the build had uncommitted changes.
    /// E.g. 1.2.3-beta.1+gCOMMITID or 1.2.3-beta.1+gCOMMITID.modified
    /// </summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";

    internal const bool IsPublicRelease = false;

    internal const bool IsPrerelease = false;

    /// <summary>
    /// The configuration with which the assembly was built.
    /// E.g. Debug or Release
    /// </summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>
    /// The name of the project with which the assembly was built.
    /// </summary>
    internal const string AssemblyName = "ValteMex.Orion.HighAvailability.Api";

    /// <summary>
    /// The friendly name of the assembly.
    /// </summary>
    internal const string AssemblyTitle = "ValteMex.Orion.HighAvailability.Api";

    /// <summary>
    /// The root namespace of the project the assembly was built from.
    /// </summary>
    internal const string RootNamespace = "ValteMex.Orion.HighAvailability.Api";
}
