/*
 * Abstracts turning on console output for logging.
 */
namespace ValteMex.Administration.Utils.Logger
{
    public interface ILogConfigurator
    {
        void EnableConsoleAppender();
    }
}
