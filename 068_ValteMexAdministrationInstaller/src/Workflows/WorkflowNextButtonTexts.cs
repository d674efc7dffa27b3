/*
 * Holds the next-button captions for workflow pages as compile-time constants, which are visible
 * only inside this assembly because both the class and its members are internal.
 */
namespace ValteMex.Administration.Installer.Workflows
{
	internal static class WorkflowNextButtonTexts
	{
		internal const string Eula = "Start upgrade";
		internal const string WelcomePage = "Check readiness";
		internal const string RecoveryPage = "RESUME INSTALLATION";
		internal const string Done = "DONE";
		internal const string StartDownloading = "START DOWNLOADING FILES";
	}
}
