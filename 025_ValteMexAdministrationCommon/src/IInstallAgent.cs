/*
 * Contract for a unit of installation work that runs through a single Execute call.
 */
namespace ValteMex.Administration.Common
{
    public interface IInstallAgent
    {
        void Execute();
    }
}
