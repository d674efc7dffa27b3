using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Utils;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.InstallExecutor.InstallerConditions
{
    /// <summary>
    /// Represents required CPU architecture for software.
    /// </summary>
    public class CpuCondition : IInstallerCondition
    {
        private readonly ISystemInfoCollector systemInfoCollector;

        // Required CPU architecture of installation
        private readonly Platform requiredCpu;

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="conditionModel">Condition model which contains required CPU architecture.</param>
        /// <param name="systemInfoCollector">Collects system information.</param>
        public CpuCondition(PlatformCondition conditionModel, ISystemInfoCollector systemInfoCollector)
        {
            Require.NotNull(systemInfoCollector, nameof(systemInfoCollector));
            Require.NotNull(conditionModel, nameof(conditionModel));

            this.systemInfoCollector = systemInfoCollector;
            // Only the required platform is kept. The model itself is not held after construction.
            requiredCpu = conditionModel.Platform;
        }

        /// <inheritdoc/>
        public ConditionResult CanBeInstalled()
        {
            // Platform.Any means no requirement and always counts as suitable. A mismatch gives
            // Warning rather than a hard rejection, so the caller decides what to do with it.
            return requiredCpu != systemInfoCollector.GetCpu() && requiredCpu != Platform.Any
                ? ConditionResult.Warning
                : ConditionResult.Allow;
        }
    }
}
