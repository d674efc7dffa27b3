namespace ValteMex.Administration.Parser;

using System;

/// <summary>
/// Build metadata. The strings and bools are const, so every use is fixed into the calling code at
/// compile time. GitCommitDate is static readonly instead because a DateTime cannot be const.
/// AssemblyVersion and AssemblyFileVersion are separate values and need not match.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly {
    /// <summary>
    /// The version of the source code used to build the assembly.
    /// </summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";

    /// <summary>
    /// The title of the assembly.
    /// </summary>
    internal const string AssemblyTitle = "ValteMex.Administration.Parser";

    /// <summary>
    /// The name of the assembly.
    /// </summary>
    internal const string AssemblyName = "ValteMex.Administration.Parser";

    /// <summary>
    /// The file version of the assembly.
    /// </summary>
    internal const string AssemblyFileVersion = "2023.2.1.2035";

    /// <summary>
    /// The configuration the assembly was built in.
    /// </summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>
    /// The commit ID for the build.
    /// </summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

    /// <summary>
    /// The date of the commit.
    /// </summary>
    internal static readonly DateTime GitCommitDate = new(638197397360000000L, DateTimeKind.Utc);

    /// <summary>
    /// The version of the assembly.
    /// </summary>
    internal const string AssemblyVersion = "2023.2.0.0";

    /// <summary>
    /// The root namespace of the project.
    /// </summary>
    internal const string RootNamespace = "ValteMex.Administration.Parser";

    /// <summary>
    /// Indicates whether this is a pre-release build.
    /// </summary>
    internal const bool IsPrerelease = false;

    /// <summary>
    /// Indicates whether this is a public, post-release build.
    /// </summary>
    internal const bool IsPublicRelease = false;

}
