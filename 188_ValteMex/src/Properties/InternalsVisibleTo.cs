// Nothing in the tree creates the internal HighAvailabilityAwareSwisConnectionProxyFactory; its test creates it as its host would.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Swis.Tests")]
