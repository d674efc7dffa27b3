using System.Runtime.CompilerServices;

// The dialogs of the UI part (154) use this part's internal classes, e.g. MaintenanceExpired.
[assembly: InternalsVisibleTo("ValteMex.Licensing.Gen4.UI")]
[assembly: InternalsVisibleTo("LicensingGen4.Tests")]
