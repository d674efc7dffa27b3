// The licensing tests call the offline-activation and online-operation classes directly.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("LicensingFramework.Tests")]
