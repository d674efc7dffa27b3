/*
 * Checks the WorkflowType and MainPollerHostname options together, so the rule reads both keys
 * from the whole dictionary rather than one value. The result is always reported under
 * WorkflowType, whatever optionName is passed.
 */
using System;
using System.Collections.Generic;
using ValteMex.Administration.Contract.Host.Options;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Common.Options.Validation
{
    internal class WorkflowOptionValidatonRule : IOptionValidationRule
    {
        public ValidationRuleResult Validate(string optionName, IDictionary<string, string> options)
        {
            Require.NotNull(options, nameof(options));

            options.TryGetValue("MainPollerHostname", out var mainPollerHostname);
            options.TryGetValue("WorkflowType", out var workflowType);
            var validate = Validate(workflowType, mainPollerHostname);
            return new ValidationRuleResult("WorkflowType", "Value 'Poller' should be injected with MainPollerHostname option.", validate);
        }

        private bool Validate(string workflowTypeOption, string mainPollerHostnameOption)
        {
            // A missing, empty or whitespace-only workflow type passes.
            if (string.IsNullOrWhiteSpace(workflowTypeOption))
            {
                return true;
            }

            // Compares with the enum name, ignoring case in the current culture, so "poller"
            // counts as Poller.
            var isPoller = workflowTypeOption.Equals(InstallationWorkflow.Poller.ToString(), StringComparison.CurrentCultureIgnoreCase);
            var isRemotePollerHostNameValid = !string.IsNullOrWhiteSpace(mainPollerHostnameOption);

            // Any non-Poller type passes; Poller passes only with a non-blank main poller
            // hostname.
            return !isPoller || isRemotePollerHostNameValid;
        }
    }
}
