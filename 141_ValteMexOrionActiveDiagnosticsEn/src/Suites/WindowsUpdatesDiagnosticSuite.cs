/*
 * Registers a diagnostic suite under a resource-named title; it contains no diagnostic methods.
 */
namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites
{
    using ValteMex.Orion.ActiveDiagnostics.Common;
    using ValteMex.Orion.ActiveDiagnostics.Strings;

    [DiagnosticSuite(typeof(Resources), "LIBCODE_YK0_13")]
    public class WindowsUpdatesDiagnosticSuite : DiagnosticSuite
    {
    }
}
