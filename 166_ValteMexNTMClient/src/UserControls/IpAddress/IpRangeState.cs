/*
 * Validation state of an IP range: correct, warning, error or empty.
 */
namespace ValteMex.NTM.Client.UserControls.IpAddress
{
    public enum IpRangeState
    {
        Correct,
        Warning,
        Error,
        Empty
    }

}
