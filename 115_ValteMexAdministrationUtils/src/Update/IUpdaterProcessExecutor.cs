/*
 * Abstracts starting an installer process from an MSI path, with optional extra parameters.
 */
using ValteMex.Administration.Utils.System;

namespace ValteMex.Administration.Utils.Update
{
    public interface IUpdaterProcessExecutor
    {
        IProcess Start(string swaMsiInstallerPath, params string[] optionalParams);
    }
}
