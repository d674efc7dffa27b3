/*
 * Severity a validation bar can show: either warning or error.
 */
namespace ValteMex.NTM.Client.NetworkScan
{
    public enum ValidationBarStyle
    {
        Warning,
        Error
    }
}
