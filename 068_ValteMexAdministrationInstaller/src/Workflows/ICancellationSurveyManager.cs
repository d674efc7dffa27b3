/*
 * Declares a check on whether to show a cancellation survey, plus the operation that displays it.
 */
namespace ValteMex.Administration.Installer.Workflows
{
	public interface ICancellationSurveyManager
	{
		bool ShouldDisplayCancellationSurvey();
		void DisplayCancellationSurvey();
	}
}
