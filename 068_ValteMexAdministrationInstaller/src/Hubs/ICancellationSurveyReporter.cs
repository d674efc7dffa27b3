/*
 * Contract that publishes a signal to show the cancellation survey.
 */
namespace ValteMex.Administration.Installer.Hubs
{
    public interface ICancellationSurveyReporter
    {
        void PublishShowCancellationSurvey();
    }
}
