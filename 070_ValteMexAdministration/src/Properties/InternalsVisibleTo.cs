using System.Runtime.CompilerServices;

// The service's test starts the web host (the internal IOwinService) on a port of its choosing.
[assembly: InternalsVisibleTo("AdministrationService.Tests")]
// The web API parts' test hosts their controllers with the service's Windsor dependency resolver.
[assembly: InternalsVisibleTo("AdminService.Tests")]
