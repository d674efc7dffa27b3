using System;

///<summary>
/// Static class used to access information about this assembly
///
///  IMPORTANT: THIS IS A GENERATED FILE. Any changes may be lost when the file is regenerated.
///</summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute()]
internal static class ThisAssembly
{
    /// <summary>
    /// Build metadata baked in as compile-time constants, so callers read it without reflection;
    /// edits here are overwritten when the file is regenerated.
    /// </summary>
    internal const string AssemblyConfiguration = "Release";
    internal const string AssemblyFileVersion = "2023.2.1.2035";
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
    internal const string AssemblyName = "ValteMex.Orion.TopologyDiagnostics";
    internal const string AssemblyTitle = ThisAssembly.AssemblyName;
    internal const string AssemblyVersion = "2023.2.0.0";

    ///<summary>The commit ID from which this assembly was built.</summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

    /// <summary>
    /// The date/time of the commit from which this assembly was built.
    /// </summary>
    internal static readonly DateTime GitCommitDate = new DateTime(638197397360000000L, DateTimeKind.Utc);

    /// <summary>
    /// Both flags are constants, so code branching on them is decided at compile time and the
    /// unused branch is dropped.
    /// </summary>
    internal const bool IsPrerelease = false;

    internal const bool IsPublicRelease = false;

    /// <summary>
    /// The root namespace of this project.
    /// </summary>
    internal const string RootNamespace = ThisAssembly.AssemblyName;
}
