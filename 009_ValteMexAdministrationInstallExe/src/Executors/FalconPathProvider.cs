/*
 * Holds one installer path per instance. A value set explicitly wins; otherwise the first read
 * loads the latest path from the version store and caches it.
 */
using System;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.DataProviders;

namespace ValteMex.Administration.InstallExecutor.Executors;

public class FalconPathProvider : IFalconPathProvider
{
    private string? falconInstallerFilePath;
    private readonly IInstallerVersionRegistryStore installerVersionRegistryStore;

    public FalconPathProvider(IInstallerVersionRegistryStore installerVersionRegistryStore)
    {
        this.installerVersionRegistryStore = installerVersionRegistryStore;
    }

    public string GetFalconInstallerFilePath()
    {
        // ??= queries the store only while the field is null. A null result leaves it null, so
        // every later read retries and throws until a path is found or set.
        falconInstallerFilePath ??= installerVersionRegistryStore.GetLatestInstallerPath();
        if (falconInstallerFilePath == null)
        {
            throw new InvalidOperationException($"{nameof(falconInstallerFilePath)} should be set before it is accessed.");
        }

        return falconInstallerFilePath;
    }

    public void SetFalconInstallerFilePath(string newFalconInstallerFilePath)
    {
        falconInstallerFilePath = newFalconInstallerFilePath;
    }
}
