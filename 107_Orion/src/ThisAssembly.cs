using System;
using System.Diagnostics.CodeAnalysis;
using System.CodeDom.Compiler;

[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    /// <summary>
    /// The Configuration value in the assembly metadata.
    /// </summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>
    /// The version of the assembly in the form of "2023.2.1.2035".
    /// </summary>
    internal const string AssemblyFileVersion = "2023.2.1.2035";

    /// <summary>
    /// The version of the assembly, and how it was produced, in the form of "2023.2.1.2035+99d44514ee".
    /// </summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";

    /// <summary>
    /// The name of the assembly.
    /// </summary>
    internal const string AssemblyName = "ValteMex.Orion.Module.Models";

    /// <summary>
    /// The title of the assembly.
    /// </summary>
    internal const string AssemblyTitle = "ValteMex.Orion.Module.Models";

    /// <summary>
    /// The assembly version string normalized for System.Version, in the form of "2023.2.0.0".
    /// This value matches the assembly version, but with 0 in place of any wildcard. "1.2.*" becomes "1.2.0.0".
    /// </summary>
    internal const string AssemblyVersion = "2023.2.0.0";


    /// <summary>
    /// The version control hash of the most recent commit that touched the files under the project directory.
    /// </summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

    /// <summary>
    /// The version control committer date of the most recent commit that touched the files under the project directory.
    /// </summary>
    internal static readonly DateTime GitCommitDate = new DateTime(638197397360000000, DateTimeKind.Utc);

    /// <summary>
    /// Gets a value indicating whether this is a pre-release build.
    /// </summary>
    internal const bool IsPrerelease = false;

    /// <summary>
    /// Gets a value indicating whether this is a public release build.
    /// </summary>
    internal const bool IsPublicRelease = false;

    /// <summary>
    /// The root namespace of this project.
    /// </summary>
    internal const string RootNamespace = "ValteMex.Orion.Module.Models";
}
