/*
 * Declares three boolean checks over an install chain; the third also takes an exact source
 * version and a required minimum target version to compare against.
 */
using System;
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.Installer.Services
{
    public interface INtaUpgradeVerification
    {
        bool IsNtaOneStepManualUpgrade(InstallChainModel chain);
        bool IsNetFlowStorageRemoteUpdateNeeded(InstallChainModel chain);
        bool IsItUpgradeFromExactVersionToRequiredOrHigher(InstallChainModel chain, Version exactVersion, Version requiredVersion);
    }
}
