using System;

[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    internal static readonly DateTime GitCommitDate = new DateTime(2023, 5, 15, 9, 28, 56, DateTimeKind.Utc);
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";
    internal const bool IsPublicRelease = false;
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
    internal const string AssemblyVersion = "2023.2.0.0";
    internal const string AssemblyFileVersion = "2023.2.1.2035";
    internal const bool IsPrerelease = false;
    internal const string AssemblyName = "ValteMex.HighAvailability.Contract";
    internal const string AssemblyConfiguration = "Release";
    internal const string AssemblyTitle = "ValteMex.HighAvailability.Contract";
    internal const string RootNamespace = "ValteMex.HighAvailability.Contract";
}
