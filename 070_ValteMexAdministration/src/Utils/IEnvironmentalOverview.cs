/*
 * Declares a single parameterless call that retrieves information about the server.
 */
namespace ValteMex.Administration.Utils
{
    public interface IEnvironmentalOverview
    {
        void RetrieveInfoAboutServer();
    }
}
