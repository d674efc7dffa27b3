/*
 * Pairs a preflight confirmation id with the user's answer, which may be null.
 */
namespace ValteMex.Administration.ActiveDiagnosticsManager
{
    public class PreflightCheckConfirmation
    {
        public string ConfirmationId { get; set; }

        public bool? SelectedAnswer { get; set; }
    }
}
