using System;

/// <summary>
/// Provides details about the version of the assembly at build time.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute]
internal static class ThisAssembly
{
    /// <summary>
    /// The UTC time at which the assembly was built.
    /// </summary>
    internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(638197397360000000L, global::System.DateTimeKind.Utc);

    /// <summary>
    /// The Git commit ID of the project given to Nerdbank.GitVersioning when the assembly was built.
    /// </summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

    /// <summary>
    /// Indicates whether the assembly was built on a commit that carries a prerelease -suffix.
    /// </summary>
    internal const bool IsPrerelease = false;

    /// <summary>
    /// Indicates whether the assembly was built to be published.
    /// </summary>
    internal const bool IsPublicRelease = false;

    /// <summary>
    /// The informational version of the project given to Nerdbank.GitVersioning when the assembly was built.
    /// When the assembly is not signed, the value may be suffixed with build metadata.
    /// </summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";

    /// <summary>
    /// The Microsoft .NET assembly version assigned to the assembly.
    /// </summary>
    internal const string AssemblyVersion = "2023.2.0.0";

    /// <summary>
    /// The Microsoft .NET legacy assembly file-version assigned to the assembly.
    /// </summary>
    internal const string AssemblyFileVersion = "2023.2.1.2035";

    /// <summary>
    /// The build configuration of the build that produced the assembly.
    /// </summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>
    /// The assembly name.
    /// </summary>
    internal const string AssemblyName = "ValteMex.Orion.Core.SharedCredentials.Provider";

    /// <summary>
    /// The default namespace for the project when this assembly was built.
    /// </summary>
    internal const string RootNamespace = "ValteMex.Orion.Core.SharedCredentials.Provider";

    /// <summary>
    /// The title of the assembly.
    /// </summary>
    internal const string AssemblyTitle = "ValteMex.Orion.Core.SharedCredentials.Provider";
}
