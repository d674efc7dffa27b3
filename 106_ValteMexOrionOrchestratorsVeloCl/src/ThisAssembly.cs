[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    public const string AssemblyConfiguration = "Release";
    public const string AssemblyFileVersion = "2023.2.1.2035";
    public const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
    public const string AssemblyName = "ValteMex.Orion.Orchestrators.VeloCloud.Common";
    public const string AssemblyTitle = "ValteMex.Orion.Orchestrators.VeloCloud.Common";
    public const string AssemblyVersion = "2023.2.0.0";
    public const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";
    public static readonly System.DateTime GitCommitDate = new System.DateTime(638197397360000000L, System.DateTimeKind.Utc);
    public const bool IsPrerelease = false;
    public const bool IsPublicRelease = false;
    public const string RootNamespace = "ValteMex.Orion.Orchestrators.VeloCloud.Common";
}
