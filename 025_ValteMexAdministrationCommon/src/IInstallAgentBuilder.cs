/*
 * Factory contract that produces an install agent for a given install chain item.
 */
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.Common
{
    public interface IInstallAgentBuilder
    {
        IInstallAgent Create(InstallChainItem installChainItem);
    }
}
