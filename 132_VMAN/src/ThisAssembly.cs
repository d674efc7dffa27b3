#pragma warning disable

using EditorBrowsable = System.ComponentModel.EditorBrowsableAttribute;
using EditorBrowsableState = System.ComponentModel.EditorBrowsableState;

/// <summary>
/// This class is produced at build time from version-control metadata, so manual edits are replaced
/// on the next build. Its constants describe the built assembly, and the informational version adds
/// a short commit id after the file version. IsPublicRelease and IsPrerelease are compile-time
/// constants, so any code branching on them is fixed when the assembly is built.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    /// <summary>
    /// The version of the assembly on disk.
    /// Only applicable to the built assembly (i.e. not during compilation or when using the version from the NuGet cache).
    /// </summary>
    internal const string AssemblyFileVersion = "2023.2.1.2035";
    /// <summary>
    /// The version of the assembly identified by source code.
    /// </summary>
    internal const string AssemblyVersion = "2023.2.0.0";
    /// <summary>
    /// The <c>AssemblyInformationalVersionAttribute</c> applied to the assembly (if applicable) or a composite of
    /// other assembly attributes (git commit ID, version, build configuration).
    /// </summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
    /// <summary>
    /// The name applied to the assembly by its project.
    /// </summary>
    internal const string AssemblyName = "ValteMex.Orion.ActiveDiagnostics.VMAN";
    /// <summary>
    /// The title of the assembly.
    /// </summary>
    internal const string AssemblyTitle = "ValteMex.Orion.ActiveDiagnostics.VMAN";

    /// <summary>
    /// The Git commit ID used for source control of this assembly.
    /// May be a 40-char lower-case hexadecimal string, or null if the Git commit could not be determined.
    /// </summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";
    /// <summary>
    /// The date of the commit whose source generated this assembly.
    /// </summary>
    internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(638197397360000000, global::System.DateTimeKind.Utc);
    /// <summary>
    /// The <c>Configuration</c> passed to MSBuild.
    /// </summary>
    internal const string AssemblyConfiguration = "Release";
    /// <summary>
    /// The root namespace of the project.
    /// </summary>
    internal const string RootNamespace = "ValteMex.Orion.ActiveDiagnostics.VMAN";

    /// <summary>
    /// Whether this build is from a "public" build job. This may be a public build of a public or private project.
    /// </summary>
    internal const bool IsPublicRelease = false;


    /// <summary>
    /// Indicates whether this is a prerelease of the product.
    /// </summary>
    internal const bool IsPrerelease = false;
}
