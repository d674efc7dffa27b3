/*
 * Decides whether a patch file should be applied by comparing the version it updates to with the
 * version of the installed product that shares its upgrade code. CanBeInstalled reads the patch
 * info and falls back to the chain item's installer version when the patch carries none. It then
 * looks up the installed product and returns true only when that product exists and is older than
 * the target version, or when no target version is known. Every read failure and every exception
 * yields false, which MspExecutor treats as a skip.
 */
using System;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils;

namespace ValteMex.Administration.InstallExecutor.Executors
{
    public class MspInstallCondition : IMspInstallCondition
    {
        private readonly IMspInfoReader mspInfoReader;
        private readonly IMsiInfoReader msiInfoReader;
        private readonly ILogger log;

        public MspInstallCondition(
            IMspInfoReader mspInfoReader,
            IMsiInfoReader msiInfoReader,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(msiInfoReader, nameof(msiInfoReader));
            Require.NotNull(mspInfoReader, nameof(mspInfoReader));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            log = loggerFactory(GetType());

            this.mspInfoReader = mspInfoReader;
            this.msiInfoReader = msiInfoReader;
        }

        public bool CanBeInstalled(InstallChainItem installChainItem, string packageFileName)
        {
            log.DebugFormat("Verifying package '{0}'...", packageFileName);
            try
            {
                var mspInfo = mspInfoReader.GetMspInfo(packageFileName);
                if (null == mspInfo)
                {
                    log.Debug("Can't read information from " + packageFileName + " file.");
                    return false;
                }

                log.Debug(String.Format("MSP TargetVersion: {0}", mspInfo.TargetVersion));


                // The patch's own UpdatedVersion wins; the chain item's InstallerVersion is used
                // only when the patch has none, and that value may also be null.
                var updatedVersion = mspInfo.UpdatedVersion;
                if (updatedVersion != null)
                {
                    log.Debug(String.Format("UpdatedVersion read from MSP file: {0}", mspInfo.UpdatedVersion));
                }
                else
                {
                    log.Debug("UpdatedVersion not available in MSP file.");
                    log.Debug(String.Format("UpdatedVersion from InstallChainItem: {0}", installChainItem.InstallerVersion));
                    updatedVersion = installChainItem.InstallerVersion;
                }

                // The installed product is found by the patch's UpgradeCode; no match means there
                // is nothing to patch, so the answer is false.
                var msiInfo = msiInfoReader.GetInstalledProductInfo(mspInfo.UpgradeCode);
                if (null == msiInfo)
                {
                    log.Debug("Can't find related product to update for package '" + packageFileName + "'.");
                    return false;
                }

                log.Debug(String.Format("Installed ProductVersion: {0}", msiInfo.ProductVersion));


                // Example: installed 2.1 with target 2.0 gives false, installed 2.0 with target
                // 2.0 gives false, and installed 2.0 with target 2.1 gives true. With no target
                // version from either source, these checks are skipped and the method returns
                // true.
                if (updatedVersion != null)
                {
                    if (msiInfo.ProductVersion == updatedVersion)
                    {
                        log.Debug("Update package '" + packageFileName + "' is already installed.");
                        return false;
                    }

                    if (msiInfo.ProductVersion > updatedVersion)
                    {
                        log.Debug(String.Format("Can't install package. Installed product version ({0}) is newer than the version this package is upgrading to ({1}).", msiInfo.ProductVersion, updatedVersion));
                        return false;
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                // Any exception from the readers or the version comparisons is logged and turned
                // into false instead of propagating.
                log.Error("Verification failed for package '" + packageFileName + "'", e);
                return false;
            }
        }
    }
}
