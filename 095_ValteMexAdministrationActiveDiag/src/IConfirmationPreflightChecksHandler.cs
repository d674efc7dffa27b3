/*
 * Declares a handler that saves an array of preflight check confirmation answers.
 */
namespace ValteMex.Administration.ActiveDiagnosticsManager
{
    public interface IConfirmationPreflightChecksHandler
    {
        void SaveAnswers(PreflightCheckConfirmation[] confirmations);
    }
}
