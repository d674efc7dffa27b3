#pragma warning disable 1591

namespace ValteMex.Administration.UpdatePathResolver {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute()]
    internal static class ThisAssembly {
        
        internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";

        internal const string AssemblyFileVersion = "2023.2.1.2035";
        
        internal const string AssemblyVersion = "2023.2.0.0";
        
        internal const string AssemblyConfiguration = "Release";

        internal const string AssemblyName = "ValteMex.Administration.UpdatePathResolver";

        internal const string AssemblyTitle = "ValteMex.Administration.UpdatePathResolver";

        internal const System.DateTimeKind GitCommitDateKind = System.DateTimeKind.Utc;
        internal static readonly System.DateTime GitCommitDate = new System.DateTime(638197397360000000, GitCommitDateKind);

        internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";

        internal const bool IsPublicRelease = false;

        internal const bool IsPrerelease = false;

        internal const string RootNamespace = "ValteMex.Administration.UpdatePathResolver";

    }
}
