/*
 * Diagnostic package choices: Logging and Tests use separate bits, and None is zero.
 */
namespace ValteMex.Licensing.Gen4.Models
{
    public enum DiagnosticPackage
    {
        None    = 0x00000000,
        Logging = 0x00000001,
        Tests   = 0x00000002
    }
}
