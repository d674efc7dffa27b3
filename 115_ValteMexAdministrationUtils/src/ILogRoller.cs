/*
 * Abstracts rotating a log file's names within a directory, up to a maximum file count.
 */
namespace ValteMex.Administration.Utils
{
    public interface ILogRoller
    {
        void RollFilenames(string directory, string fileName, int maxFiles);
    }
}
