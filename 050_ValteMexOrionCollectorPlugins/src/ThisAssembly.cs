using System;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Runtime.InteropServices;

// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyTitle("ValteMex.Orion.Collector.Plugins")]
[assembly: AssemblyDescription(ThisAssembly.AssemblyInformationalVersion)]

// Setting ComVisible to false makes the types in this assembly not visible 
// to COM components.  If you need to access a type in this assembly from 
// COM, set the ComVisible attribute to true on that type.
[assembly: ComVisible(false)]

[assembly: AssemblyVersion(ThisAssembly.AssemblyVersion)]
[assembly: AssemblyFileVersion(ThisAssembly.AssemblyFileVersion)]

/// <summary>
/// Provides programmatic access to assembly version information which is emitted by the build process.
/// </summary>
[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    /// <summary>
    /// Gets the build configuration (e.g. Debug vs Release).
    /// </summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>
    /// Gets the specified or calculated product version as provided to the version stamping tool.
    /// </summary>
    internal const string AssemblyFileVersion = "2023.2.1.2035";

    /// <summary>
    /// Gets the specified or calculated product version as provided to the version stamping tool.
    /// </summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";

    /// <summary>
    /// Gets the name from the project that produced this assembly.
    /// </summary>
    internal const string AssemblyName = "ValteMex.Orion.Collector.Plugins";
    internal const string AssemblyTitle = "ValteMex.Orion.Collector.Plugins";

    /// <summary>
    /// Gets the accurate and immutable assembly-only version to use in assembly references.
    /// </summary>
    /// <devremarks>
    /// This value must be hard-coded in AssemblyInfo.cs and the same value repeated here for the git_* version variables to be substituted.
    /// </devremarks>
    internal const string AssemblyVersion = "2023.2.0.0";

    /// <summary>
    /// The 40-character full SHA-1 of git commit from which this build was produced.
    /// </summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

    /// <summary>
    /// The date and time this build was produced as the total seconds offset of the committer date of the commit from January 1, 1970 (Unix epoch) in Coordinated Universal Time (UTC).
    /// </summary>
    internal static readonly System.DateTime GitCommitDate = new System.DateTime(638197397360000000L, System.DateTimeKind.Utc);

    /// <summary>
    /// Gets a value indicating whether this build is a prerelease.
    /// </summary>
    internal const bool IsPrerelease = false;

    /// <summary>
    /// Gets a value indicating whether this build is a public release.
    /// </summary>
    internal const bool IsPublicRelease = false;

    /// <summary>
    /// Gets the root namespace from the project that produced this assembly.
    /// </summary>
    internal const string RootNamespace = "ValteMex.Orion.Collector.Plugins";
}
