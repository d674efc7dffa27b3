using System;

[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.3.37.35081")]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
  internal const string AssemblyVersion = "3.4.0.0";
  internal const string AssemblyFileVersion = "3.4.16.48990";
  internal const string AssemblyInformationalVersion = "3.4.16+5ebffb4f4e";
  internal const string AssemblyName = "ValteMex.Diags.Contract";
  internal const string AssemblyTitle = "ValteMex.Diags.Contract";
  internal const string AssemblyConfiguration = "Release";
  internal const string GitCommitId = "5ebffb4f4e57b6209b5d2e9acb4755e5f632a28f";
  internal static readonly DateTime GitCommitDate = new DateTime(637867404880000000L, DateTimeKind.Utc);
  internal const bool IsPublicRelease = true;
  internal const bool IsPrerelease = false;
  internal const string RootNamespace = "ValteMex.Diags.Contract";
}
