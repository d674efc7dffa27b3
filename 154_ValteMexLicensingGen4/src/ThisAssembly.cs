[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.6.133.12845")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    /// <summary>Gets the configuration used to build this assembly.</summary>
    /// <value>Release</value>
    internal const string AssemblyConfiguration = "Release";
    /// <summary>Gets the semver 2.0 version without the git commit height or hash.</summary>
    /// <value>6.3.15</value>
    internal const string AssemblyInformationalVersion = "6.3.15+5a42c2af5c";
    /// <summary>Gets the public key used to sign this assembly.</summary>
    /// <value>0024000004800000140100000602000000240000525341310008000001000100c912ef74e5ed00f2103ccdd5417574cf38fa9dadd129c4ac4719bb2ae264897d260dc64e93f6aa352d0428de81726ea0bb72560f81fd3cbcf15213e61ffcb149261639163c0e78254e3c660094101b8573692344b1aa64e338efa039a230fdf35411b15d71c9e7b77df999509c42bf9a534c84e11adae774aad9b71553c75d1af83570cb737b1c53106d32cc136265f1cb17d941f325e28945249cb0d6ce7ced860203c5921f2dad6350f5c118788bf6e117a8c4c2891eb341ad137b6c9110c665db859fbd5e49ab100727027ac8e2aaf433cbb5d412cdcec202bacd83e1bb1d392fc3eda10653723db5a217414422efff77d06037713b3eef600b1e5eebabab</value>
    internal const string PublicKey = "0024000004800000140100000602000000240000525341310008000001000100c912ef74e5ed00f2103ccdd5417574cf38fa9dadd129c4ac4719bb2ae264897d260dc64e93f6aa352d0428de81726ea0bb72560f81fd3cbcf15213e61ffcb149261639163c0e78254e3c660094101b8573692344b1aa64e338efa039a230fdf35411b15d71c9e7b77df999509c42bf9a534c84e11adae774aad9b71553c75d1af83570cb737b1c53106d32cc136265f1cb17d941f325e28945249cb0d6ce7ced860203c5921f2dad6350f5c118788bf6e117a8c4c2891eb341ad137b6c9110c665db859fbd5e49ab100727027ac8e2aaf433cbb5d412cdcec202bacd83e1bb1d392fc3eda10653723db5a217414422efff77d06037713b3eef600b1e5eebabab";
    /// <summary>Gets the public key token used to sign this assembly.</summary>
    /// <value>0bdb206719860e1f</value>
    internal const string PublicKeyToken = "0bdb206719860e1f";
    /// <summary>Gets the RootNamespace of the project.</summary>
    internal const string RootNamespace = "ValteMex.Licensing.Gen4.UI";
    /// <summary>Gets the full name of the assembly (in the given configuration, if one is specified).</summary>
    internal const string AssemblyName = "ValteMex.Licensing.Gen4.UI";
    /// <summary>Gets the title of the assembly (in the given configuration, if one is specified).</summary>
    internal const string AssemblyTitle = "ValteMex.Licensing.Gen4.UI";
    /// <summary>Gets the last git commit object name.</summary>
    /// <value>5a42c2af5c79f96d486d966357581b072c523b59</value>
    internal const string GitCommitId = "5a42c2af5c79f96d486d966357581b072c523b59";
    /// <summary>Gets the date of the last git commit.</summary>
    internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(638361956660000000L, global::System.DateTimeKind.Utc);
    /// <summary>Gets the version number for the assmbly.</summary>
    /// <value>6.3.0.0</value>
    internal const string AssemblyVersion = "6.3.0.0";
    /// <summary>Gets the file version used when building this assembly.</summary>
    /// <value>6.3.15.23106</value>
    internal const string AssemblyFileVersion = "6.3.15.23106";
    /// <summary>Gets a value indicating whether the build is a prerelease build.</summary>
    /// <value><see langword="false" /></value>
    internal const bool IsPrerelease = false;
    /// <summary>Gets a value indicating whether the release is a public release.</summary>
    /// <value><see langword="true" /></value>
    internal const bool IsPublicRelease = true;
}
