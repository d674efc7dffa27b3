using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

[GeneratedCodeAttribute("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    /// <summary>
    /// Gets the Git commit ID for the commit from which this assembly was built.
    /// </summary>
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

    /// <summary>
    /// Gets the composite, informational version.
    /// </summary>
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";

    /// <summary>
    /// Gets the file-form version.
    /// </summary>
    internal const string AssemblyFileVersion = "2023.2.1.2035";

    /// <summary>
    /// Gets the authoritative, full-form version from which the file version and also possibly the informational version are derived.
    /// </summary>
    internal const string AssemblyVersion = "2023.2.0.0";

    /// <summary>
    /// Gets the name of the assembly.
    /// </summary>
    internal const string AssemblyName = "ValteMex.ApiProxyFactory.ProtocolSupport.Wcf";

    /// <summary>
    /// Gets the title of the assembly.
    /// </summary>
    internal const string AssemblyTitle = "ValteMex.ApiProxyFactory.ProtocolSupport.Wcf";

    /// <summary>
    /// Gets the configuration associated with this assembly.
    /// </summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>
    /// Gets the root namespace of the assembly.
    /// </summary>
    internal const string RootNamespace = "ValteMex.ApiProxyFactory.ProtocolSupport.Wcf";

    /// <summary>
    /// Gets the UTC date the commit from which this assembly was built.
    /// </summary>
    internal static readonly DateTime GitCommitDate = new DateTime(638197397360000000L, DateTimeKind.Utc);

    /// <summary>
    /// Gets a value indicating whether this assembly was built from a source code repository.
    /// </summary>
    internal const bool IsPublicRelease = false;

    /// <summary>
    /// Gets a value indicating whether this assembly was built from a tagged commit.
    /// </summary>
    internal const bool IsPrerelease = false;
}
