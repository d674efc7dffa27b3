#pragma warning disable
using System;
using System.Diagnostics.CodeAnalysis;
using System.CodeDom.Compiler;

/// <summary>Provides access to the Git Version Information MSBuild Project properties as constants.</summary>
[ExcludeFromCodeCoverage]
[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.3.37.35081")]
static internal class ThisAssembly 
{
    /// <summary>The AssemblyVersion portion of the Git metadata.</summary>
    internal const string AssemblyVersion = "3.4.0.0";
    /// <summary>The AssemblyFileVersion portion of the Git metadata.</summary>
    internal const string AssemblyFileVersion = "3.4.16.48990";
    /// <summary>The AssemblyInformationalVersion portion of the Git metadata.</summary>
    internal const string AssemblyInformationalVersion = "3.4.16+5ebffb4f4e";
    /// <summary>The AssemblyName portion of the Git metadata.</summary>
    internal const string AssemblyName = "ValteMex.Diags.Strings";
    /// <summary>The AssemblyTitle portion of the Git metadata.</summary>
    internal const string AssemblyTitle = "ValteMex.Diags.Strings";
    /// <summary>The AssemblyConfiguration portion of the Git metadata.</summary>
    internal const string AssemblyConfiguration = "Release";
    /// <summary>The GitCommitId portion of the Git metadata.</summary>
    internal const string GitCommitId = "5ebffb4f4e57b6209b5d2e9acb4755e5f632a28f";
    /// <summary>The IsPublicRelease portion of the Git metadata.</summary>
    internal const bool IsPublicRelease = true;
    /// <summary>The IsPrerelease portion of the Git metadata.</summary>
    internal const bool IsPrerelease = false;
    /// <summary>The RootNamespace portion of the Git metadata.</summary>
    internal const string RootNamespace = "ValteMex.Diags.Strings";
    /// <summary>The Git commit date (UTC) of the Git metadata.</summary>
    internal static readonly System.DateTime GitCommitDate = new System.DateTime(637867404880000000L, System.DateTimeKind.Utc);
}
#pragma warning restore
