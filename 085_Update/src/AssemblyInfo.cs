using System.Reflection;

// The file version that Updater compares with the catalog's (the build's generated assembly attributes are not in the tree).
[assembly: AssemblyFileVersion(ThisAssembly.AssemblyFileVersion)]
