#pragma warning disable

using System;


/// <summary>
///  Primarily information about the git repo at the time of build.
///  Also: AssemblyName, RootNamespace, AssemblyFileVersion, AssemblyInformationalVersion, AssemblyVersion, AssemblyTitle.
/// </summary>
[System.CodeDom.Compiler.GeneratedCodeAttribute("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute()]
internal static class ThisAssembly {
    
    /// <summary>
    /// The latest Git commit ID (SHA1) that touched the file.
    /// </summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";
    
    /// <summary>
    /// The date of the latest Git commit that touched the file.
    /// </summary>
    internal static readonly System.DateTime GitCommitDate = new System.DateTime(638197397360000000L, System.DateTimeKind.Utc);
    
    /// <summary>
    /// The file version of assemblies built by this project.
    /// </summary>
    internal const string AssemblyFileVersion = "2023.2.1.2035";
    
    /// <summary>
    /// The informational version of assemblies built by this project.
    /// </summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
    
    /// <summary>
    /// The assembly version of assemblies built by this project.
    /// </summary>
    internal const string AssemblyVersion = "2023.2.0.0";
    
    /// <summary>
    /// The title of the file.
    /// </summary>
    internal const string AssemblyTitle = "ValteMex.Administration.ActiveDiagnosticsService";
    
    /// <summary>
    /// The configuration (e.g. Debug or Release).
    /// </summary>
    internal const string AssemblyConfiguration = "Release";
    
    /// <summary>
    /// The name of this project.
    /// </summary>
    internal const string AssemblyName = "ValteMex.Administration.ActiveDiagnosticsService";
    
    /// <summary>
    /// The root namespace of the project.
    /// </summary>
    internal const string RootNamespace = "ValteMex.Administration.ActiveDiagnosticsService";
    
    /// <summary>
    /// A value indicating whether the repo is public or private.
    /// </summary>
    /// <value><c>false</c> if the repo is public; <c>true</c> if the repo is private or internal.</value>
    internal const bool IsPublicRelease = false;
    
    /// <summary>
    /// A value indicating whether the repo is a pre-release version.
    /// </summary>
    /// <value><c>false</c> if this repo is at an official release version; <c>true</c> if further changes are expected in this repo.</value>
    internal const bool IsPrerelease = false;
}
#pragma warning restore
