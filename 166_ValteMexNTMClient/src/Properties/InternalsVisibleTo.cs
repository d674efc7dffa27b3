using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("NTM.Tests")]
