/*
 * Allows an installer when the operating system reported by the system info collector equals one
 * of the OS values in the condition model, or when the model lists none.
 */
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Utils;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.InstallExecutor.InstallerConditions
{
    public class OsVersionCondition : IInstallerCondition
    {
        readonly ISystemInfoCollector systemInfoCollector;
        readonly OsVersions[] compatibileOses;

        public OsVersionCondition(OperatingSystemCondition conditionModel, ISystemInfoCollector systemInfoCollector)
        {
            Require.NotNull(systemInfoCollector, "systemInfoCollector");
            Require.NotNull(conditionModel, "conditionModel");

            this.systemInfoCollector = systemInfoCollector;
            // The model's list is captured once when the condition is built, and the current OS is
            // fetched again on each CanBeInstalled call.
            this.compatibileOses = conditionModel.OsVersions.ToArrayIfNeeded();
        }

        public ConditionResult CanBeInstalled()
        {
            var currentOs = systemInfoCollector.GetOperatingSystem();
            // A list that IsNullOrEmpty accepts places no limit, so any OS is allowed. Otherwise
            // at least one entry must match the current OS.
            if (!compatibileOses.IsNullOrEmpty() && !compatibileOses.Any(os => Matches(os, currentOs)))
            {
                return ConditionResult.NotAllow;
            }
            return ConditionResult.Allow;
        }

        bool Matches(OsVersions compatibileOs, OsVersions currentOs)
        {
            // Plain equality, so there is no range or "this version or later" matching between OS
            // values.
            return compatibileOs == currentOs;
        }
    }
}
