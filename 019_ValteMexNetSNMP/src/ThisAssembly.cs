using System;

[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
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
    /// The name of the assembly.
    /// </summary>
    internal const string AssemblyName = "ValteMex.Net.SNMP.CSharp";
    
    /// <summary>
    /// The title of the assembly.
    /// </summary>
    internal const string AssemblyTitle = "ValteMex.Net.SNMP.CSharp";
    
    /// <summary>
    /// The root namespace of the project.
    /// </summary>
    internal const string RootNamespace = "ValteMex.Net.SNMP.CSharp";
    
    /// <summary>
    /// The configuration of the assembly.
    /// </summary>
    internal const string AssemblyConfiguration = "Release";
    
    /// <summary>
    /// The full 40-char commit object SHA1 from which this assembly was built.
    /// </summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";
    
    /// <summary>
    /// The UTC date and time in the git repository when the commit this assembly was built on was authored.
    /// </summary>
    internal static readonly DateTime GitCommitDate = new DateTime(638197397360000000L, DateTimeKind.Utc);
    
    /// <summary>
    /// A value indicating whether this build was produced from a Pre-Release version of Nerdbank.GitVersioning.
    /// </summary>
    internal const bool IsPrerelease = false;
    
    /// <summary>
    /// A value indicating whether this build was produced from a public release branch as defined by Nerdbank.GitVersioning.json.
    /// </summary>
    internal const bool IsPublicRelease = false;
}
