/*
 * Contract that publishes a cancel request, taking no arguments and returning nothing.
 */
namespace ValteMex.Administration.Installer.Hubs
{
    public interface IFlowReporter
    {
        void PublishCancelRequest();
    }
}
