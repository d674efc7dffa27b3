#pragma warning disable

using System;
using System.Reflection;

/// <summary>
/// A class with properties aggregating various values generated at build-time and runtime for use at runtime.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly {
    internal const string AssemblyConfiguration = "Release";
    internal const string AssemblyFileVersion = "2023.2.1.2035";
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
    internal const string AssemblyName = "ValteMex.Orion.Common";
    internal const string AssemblyTitle = "ValteMex.Orion.Common";
    internal const string AssemblyVersion = "2023.2.0.0";
    /// <summary>
    /// Declared static readonly rather than const because C# does not allow DateTime constants; the
    /// value is given as UTC ticks.
    /// </summary>
    internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(638197397360000000L, global::System.DateTimeKind.Utc);
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";
    internal const bool IsPrerelease = false;
    internal const bool IsPublicRelease = false;
    internal const string RootNamespace = "ValteMex.Orion.Common";
}
