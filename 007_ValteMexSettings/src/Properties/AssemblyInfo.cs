using System.Runtime.CompilerServices;

// The tests build SettingsManager and JsonLocalSettingsDAL over a folder of their own through the
// internal constructors.
[assembly: InternalsVisibleTo("Base.Tests")]
