/*
 * Allows an install chain item only when the SOC flag in the installer options equals the value
 * demanded by its SocModeCondition, and logs the outcome at debug level.
 */
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.InstallExecutor.InstallerConditions
{
    public class SocModeInstallCondition : IInstallerCondition
    {
        private readonly SocModeCondition _socModeCondition;
        private readonly IOptions _options;

        private readonly ILogger _logger;

        public SocModeInstallCondition(SocModeCondition socModeCondition, IOptions options, ILoggerFactory loggerFactory)
        {
            Require.NotNull(socModeCondition, nameof(socModeCondition));
            Require.NotNull(options, nameof(options));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            _socModeCondition = socModeCondition;
            _options = options;
            _logger = loggerFactory.Create(this);
        }

        public ConditionResult CanBeInstalled()
        {
            // A mismatch in either direction yields NotAllow and never Warning. For example, a
            // condition value of false allows the item only when IsSoc is also false.
            if (_options.IsSoc == _socModeCondition.Value)
            {
                _logger.Debug($"Soc Mode condition evaluates to {ConditionResult.Allow}");
                return ConditionResult.Allow;
            }
            
            _logger.Debug($"Soc Mode condition evaluates to {ConditionResult.NotAllow}");
            return ConditionResult.NotAllow;
        }
    }

}
