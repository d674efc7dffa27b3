/*
 * Exposes this assembly's build identity as internal constants: names, configuration, version
 * strings, release flags and the commit it was built from, for code in the same assembly to read
 * directly.
 */
#pragma warning disable SA1600
#pragma warning disable SA1300
using global::System;
using global::System.Collections.Generic;

[global::System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    internal const string AssemblyConfiguration = "Release";
    internal const string AssemblyFileVersion = "2023.2.1.2035";
    /// <summary>
    /// Joins the file version and a shortened commit id with a plus sign.
    /// </summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
    internal const string AssemblyName = "ValteMex.Orion.Branding.Common";
    internal const string AssemblyTitle = "ValteMex.Orion.Branding.Common";
    internal const string AssemblyVersion = "2023.2.0.0";
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";
    internal const bool IsPrerelease = false;
    internal const bool IsPublicRelease = false;
    internal const string RootNamespace = "ValteMex.Orion.Branding.Common";
    /// <summary>
    /// Held as static readonly rather than const because a DateTime cannot be a constant; it is
    /// built from a UTC tick count.
    /// </summary>
    internal static readonly DateTime GitCommitDate = new DateTime(638197397360000000L, global::System.DateTimeKind.Utc);
}
#pragma warning restore SA1300
#pragma warning restore SA1600
