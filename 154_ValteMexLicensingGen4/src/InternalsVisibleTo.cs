using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("LicensingGen4.Tests")]
