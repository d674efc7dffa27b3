using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("OrionCore.Tests")]
