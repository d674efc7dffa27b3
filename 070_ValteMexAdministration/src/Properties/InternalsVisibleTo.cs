using System.Runtime.CompilerServices;

// The service's test starts the web host (the internal IOwinService) on a port of its choosing.
[assembly: InternalsVisibleTo("AdministrationService.Tests")]
