// The credential tests read stored rows through the internal DAL and proxy, as the SQL store hands them over.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Credentials.Tests")]
