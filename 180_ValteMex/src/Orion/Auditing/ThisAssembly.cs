namespace ValteMex.Orion.Auditing
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Strongly-typed build-specific constants.
    /// </summary>
    [GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
    [ExcludeFromCodeCoverage]
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1649:FileNameMustMatchTypeName", Justification = "This is a generated type.")]
    internal static class ThisAssembly
    {
        /// <summary>
        /// The version as specified in the Cloud Build build definition.
        /// </summary>
        internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";

        /// <summary>
        /// The name of this assembly.
        /// </summary>
        internal const string AssemblyName = "ValteMex.Orion.Auditing";

        /// <summary>
        /// The configuration this assembly was built under (e.g. "Debug").
        /// </summary>
        internal const string AssemblyConfiguration = "Release";

        /// <summary>
        /// The four-part file version as specified in Versioning.props.
        /// </summary>
        internal const string AssemblyFileVersion = "2023.2.1.2035";

        /// <summary>
        /// The assembly version for all referencing assemblies.
        /// </summary>
        internal const string AssemblyVersion = "2023.2.0.0";

        /// <summary>
        /// The title of this assembly.
        /// </summary>
        internal const string AssemblyTitle = "ValteMex.Orion.Auditing";

        /// <summary>
        /// Whether this build originated in a public, non-PR context.
        /// </summary>
        internal const bool IsPublicRelease = false;

        /// <summary>
        /// Whether this build is for a pre-release version.
        /// </summary>
        internal const bool IsPrerelease = false;

        /// <summary>
        /// The default root namespace to generate code into.
        /// </summary>
        internal const string RootNamespace = "ValteMex.Orion.Auditing";

        /// <summary>
        /// The commit date associated with the most recent commit.
        /// </summary>
        internal static readonly System.DateTime GitCommitDate = new System.DateTime(638197397360000000, System.DateTimeKind.Utc);

        /// <summary>
        /// The Git commit ID (hash) associated with the most recent commit.
        /// </summary>
        internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";
    }
}
