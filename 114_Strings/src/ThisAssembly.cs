#pragma warning disable
using global::System;
using global::System.Reflection;

/// <summary>
/// Values here are fixed when the assembly is built and describe that build's commit and versions.
/// AssemblyVersion keeps a zero build and revision, so it changes only with the minor version,
/// while AssemblyFileVersion and AssemblyInformationalVersion carry the full build number; code
/// that compares builds should read the file or informational version. GitCommitDate is stored as
/// UTC ticks, so convert it before showing local time.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute()]
internal static class ThisAssembly
{
    /// <summary>Gets the commit ID for the Git HEAD commit.</summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

    /// <summary>Gets the commit date for the Git HEAD commit.</summary>
    internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(638197397360000000L, global::System.DateTimeKind.Utc);

    /// <summary>The informational version of the product.</summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";

    /// <summary>The assembly version.</summary>
    internal const string AssemblyVersion = "2023.2.0.0";

    /// <summary>The file version of the assembly.</summary>
    internal const string AssemblyFileVersion = "2023.2.1.2035";

    /// <summary>The name of the assembly.</summary>
    internal const string AssemblyName = "ValteMex.Orion.Module.Strings";

    /// <summary>The assembly title.</summary>
    internal const string AssemblyTitle = "ValteMex.Orion.Module.Strings";

    /// <summary>The assembly configuration (i.e. Debug or Release).</summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>The root namespace of the project.</summary>
    internal const string RootNamespace = "ValteMex.Orion.Module.Strings";

    /// <summary>A value indicating whether this release is publicly released.</summary>
    internal const bool IsPublicRelease = false;

    /// <summary>A value indicating whether this release is a prerelease.</summary>
    internal const bool IsPrerelease = false;
}
