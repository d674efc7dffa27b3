/// <summary>
/// Internal constants describing this assembly's build: configuration, the file, informational and
/// assembly version strings, name, title, root namespace, a source commit identifier with its UTC
/// time, and prerelease and public-release flags. ExcludeFromCodeCoverage keeps the class out of
/// coverage measurement.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly {
    internal const string AssemblyConfiguration = "Release";
    internal const string AssemblyFileVersion = "2023.2.1.2035";
    internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
    internal const string AssemblyName = "ValteMex.Packaging";
    internal const string AssemblyTitle = "ValteMex.Packaging";
    internal const string AssemblyVersion = "2023.2.0.0";
    internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";
    internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(638197397360000000L, global::System.DateTimeKind.Utc);
    internal const bool IsPrerelease = false;
    internal const bool IsPublicRelease = false;
    internal const string RootNamespace = "ValteMex.Packaging";
}
