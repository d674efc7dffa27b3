using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System;

[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[ExcludeFromCodeCoverage()]
internal static class ThisAssembly
{
    /// <summary>
    /// The version of the assembly.
    /// </summary>
    internal const string AssemblyVersion = "2023.2.0.0";

    /// <summary>
    /// The file version of the assembly.
    /// </summary>
    internal const string AssemblyFileVersion = "2023.2.1.2035";

    /// <summary>
    /// The informational version of the assembly.
    /// </summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";

    /// <summary>
    /// Gets the value of the git commit object ID from which this assembly was built.
    /// </summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

    /// <summary>
    /// Gets the value of the git commit date (as a string, in round-trippable format) from which this assembly was built.
    /// </summary>
    internal static readonly DateTime GitCommitDate = new DateTime(638197397360000000, DateTimeKind.Utc);

    /// <summary>
    /// Gets the value of the assembly name stored in this project.
    /// </summary>
    internal const string AssemblyName = "ValteMex.ServiceDirectory";

    /// <summary>
    /// Gets the value of the assembly configuration advertised to others.
    /// </summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>
    /// Gets a value indicating whether a prerelease build is being built.
    /// This value responds to the presence of 'IsPrerelease' MSBuild property.
    /// </summary>
    internal const bool IsPrerelease = false;

    /// <summary>
    /// Gets a value indicating whether a public build is being built.
    /// This value responds to the absence of 'IsPublicRelease' MSBuild property.
    /// </summary>
    internal const bool IsPublicRelease = false;

    /// <summary>
    /// The title of the assembly.
    /// </summary>
    internal const string AssemblyTitle = "ValteMex.ServiceDirectory";

    /// <summary>
    /// Gets the value of the root namespace in the project.
    /// </summary>
    internal const string RootNamespace = "ValteMex.ServiceDirectory";
}
