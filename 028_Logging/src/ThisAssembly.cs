using System;

[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.6.133.12845")]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    internal const string AssemblyConfiguration = "Release";
    internal const string AssemblyFileVersion = "2.3.16.39598";
    internal const string AssemblyInformationalVersion = "2.3.16+9aaebd0f84";
    internal const string AssemblyName = "ValteMex.Logging";
    internal const string AssemblyTitle = "ValteMex.Logging";
    internal const string AssemblyVersion = "2.3.0.0";
    internal const string GitCommitId = "9aaebd0f84970eac15147ad1e68c6347ff5ea9f1";
    internal static readonly DateTime GitCommitDate = new DateTime(638355718360000000L, DateTimeKind.Utc);
    internal const bool IsPrerelease = false;
    internal const bool IsPublicRelease = true;
    internal const string PublicKey = "00240000048000009400000006020000002400005253413100040000010001007ff65740b2260fd46145e23ba241c271e4f9695e8772c16c21fd10057bf981a2ede584d014951d7c3cc8ea9098e34f76d6e27194fe42d590de7a83b43fcd35f77904f95a43aa3de9df818b01348bc6cb6e621fc1acfa2ac13e2808f1bfbbc370d7da7df71f6061fae2ebc8243747fd7da0b680aec2d5724523643969392defd9";
    internal const string PublicKeyToken = "aa802ff51e6c3813";
    internal const string RootNamespace = "ValteMex.Logging";
}
