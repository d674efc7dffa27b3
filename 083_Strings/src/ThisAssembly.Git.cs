using System;

/// <summary>Provides programmatic access to the assembly version information injected by the Nerdbank.GitVersioning library.</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
static class ThisAssembly {
	/// <summary>The version of the assembly.</summary>
	/// <remarks>
	/// This is the actual version of the built assembly, having undergone any transformation imposed by Nerdbank.GitVersioning.
	/// </remarks>
	internal const string AssemblyVersion = "2023.2.0.0";
	/// <summary>The file version to embed in the Win32 resource data</summary>
	/// <remarks>
	/// For .NET Framework projects, applying this value to the
	/// <see href="https://learn.microsoft.com/en-us/dotnet/api/microsoft.build.tasks.generateassemblyinfo.assemblyfileversion">AssemblyFileVersion</see>
	/// MSBuild property can influence what appears in File Explorer as well as
	/// <see href="https://learn.microsoft.com/en-us/dotnet/api/system.reflection.assemblyfileversionattribute">AssemblyFileVersionAttribute</see>.
	/// </remarks>
	internal const string AssemblyFileVersion = "2023.2.1.2035";
	/// <summary>The informational version to embed in the assembly metadata.</summary>
	/// <remarks>
	/// Applying this value to the <see href="https://learn.microsoft.com/en-us/dotnet/api/microsoft.build.tasks.generateassemblyinfo.assemblyinformationalversion">AssemblyInformationalVersion</see>
	/// MSBuild property can influence what appears in File Explorer as well as <see href="https://learn.microsoft.com/en-us/dotnet/api/system.reflection.assemblyinformationalversionattribute">AssemblyInformationalVersionAttribute</see>.
	/// </remarks>
	internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
	/// <summary>The file name of the assembly (excluding the path but including the file extension) at the time it was built.</summary>
	/// <remarks>
	/// Applying this value to the <see href="https://learn.microsoft.com/en-us/dotnet/api/microsoft.build.tasks.generateassemblyinfo.assemblytitle">AssemblyTitle</see>
	/// MSBuild property can influence what appears in File Explorer as well as <see href="https://learn.microsoft.com/en-us/dotnet/api/system.reflection.assemblytitleattribute">AssemblyTitleAttribute</see>.
	/// </remarks>
	internal const string AssemblyName = "ValteMex.Orion.Core.Models.V1.Strings";
	/// <summary>A string that identifies the assembly.</summary>
	internal const string AssemblyTitle = AssemblyName;
	/// <summary>The default root namespace that code in this assembly should be declared within.</summary>
	internal const string RootNamespace = "ValteMex.Orion.Core.Models.V1.Strings";
	/// <summary>Whether this build is a public release build.</summary>
	internal const bool IsPublicRelease = false;
	/// <summary>Whether this build is a prerelease build.</summary>
	internal const bool IsPrerelease = false;
	/// <summary>The type of build as determined by the build.</summary>
	internal const string AssemblyConfiguration = "Release";
	/// <summary>The commit ID from git for the commit from which this build was produced.</summary>
	internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";
	/// <summary>The date of the commit from git for the commit from which this build was produced.</summary>
	internal static readonly DateTime GitCommitDate = new DateTime(638197397360000000L, DateTimeKind.Utc);
}
