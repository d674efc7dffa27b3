using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
	internal const string AssemblyConfiguration = "Release";
	internal const string AssemblyFileVersion = "2023.2.1.2035";
	internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
	internal const string AssemblyName = "ValteMex.Common";
	internal const string AssemblyTitle = "ValteMex.Common";
	internal const string AssemblyVersion = "2023.2.0.0";
	internal static readonly DateTime GitCommitDate = new DateTime(638197397360000000L, DateTimeKind.Utc);
	internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";
	internal const bool IsPrerelease = false;
	internal const bool IsPublicRelease = false;
	internal const string RootNamespace = "ValteMex.Common";
}
