using System;

/// <summary>Provides information about the version and other build attributes for the project.</summary>
[
#if !SOURCE_GENERATION_ENABLED
System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565"),
System.Diagnostics.DebuggerNonUserCode,
System.Runtime.CompilerServices.CompilerGenerated,
#endif
System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
#pragma warning disable SA1648 // inheritdoc should be used with inheriting class
#pragma warning disable SA1600 // Elements should be documented
#pragma warning disable SA1202 // Elements should be ordered by access
#pragma warning disable SX1309 // Field names should begin with underscore
#pragma warning disable SX1101 // Prefix local calls with this
/// <summary>Provides information about the version and other build attributes for this project.</summary>
internal static class ThisAssembly
{
    /// <summary>The version identifier of the current source.</summary>
    internal const string AssemblyFileVersion = "2023.2.1.2035";
    /// <summary>The informational version of the product.</summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
    /// <summary>The simple name of the assembly.</summary>
    internal const string AssemblyName = "ValteMex.Orion.Core.Web";
    /// <summary>The title of the project represented by the assembly.</summary>
    internal const string AssemblyTitle = "ValteMex.Orion.Core.Web";
    /// <summary>The version number for the assembly.</summary>
    internal const string AssemblyVersion = "2023.2.0.0";
    /// <summary>The configuration of the assembly, such as "Release" or "Debug".</summary>
    internal const string AssemblyConfiguration = "Release";
    /// <summary>The Git commit hash.</summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";
    /// <summary>The UTC date and time of the last Git commit.</summary>
    internal static readonly System.DateTime GitCommitDate = new System.DateTime(638197397360000000L, System.DateTimeKind.Utc);
    /// <summary>A value indicating whether the package is prerelease (alpha, beta, etc.), even if it is otherwise considered to be a public release.</summary>
    internal const bool IsPrerelease = false;
    /// <summary>The assembly is built from a commit exactly matching an official public release.</summary>
    internal const bool IsPublicRelease = false;
    /// <summary>The root namespace of the assembly.</summary>
    internal const string RootNamespace = "ValteMex.Orion.Core.Web";
}
