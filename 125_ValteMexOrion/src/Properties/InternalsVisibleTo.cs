using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("OrionLicensing.Tests")]
