#pragma warning disable
[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    internal const string AssemblyName = "ValteMex.Data";
    internal const string AssemblyFileVersion = "2023.2.1.2035";
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
    internal const string AssemblyVersion = "2023.2.0.0";
    internal const string AssemblyTitle = AssemblyName;
    internal const string RootNamespace = "ValteMex.Data";
    internal const bool IsPrerelease = false;
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";
    internal static readonly System.DateTime GitCommitDate = new System.DateTime(638197397360000000L, System.DateTimeKind.Utc);
    internal const bool IsPublicRelease = false;
    internal const string AssemblyConfiguration = "Release";
}
#pragma warning restore
