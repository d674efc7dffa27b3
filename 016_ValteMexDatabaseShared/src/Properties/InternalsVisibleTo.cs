using System.Runtime.CompilerServices;

// The data tests run the internal SQL helper over a SQLite connection from their own factory.
[assembly: InternalsVisibleTo("Data.Tests")]
