/*
 * Abstracts making a copy of the updater and reporting the path of that copy.
 */
namespace ValteMex.Administration.Utils.Update
{
    public interface IUpdaterCopyHandler
    {
        void CreateCopy();

        string UpdaterCopyPath { get; }
    }
}
