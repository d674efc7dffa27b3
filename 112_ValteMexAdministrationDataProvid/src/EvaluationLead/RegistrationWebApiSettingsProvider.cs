/*
 * Resolves the registration web API endpoint from a dictionary of hosts through two lookups. The
 * default key names a stage, and that stage's entry holds the endpoint. The result is cached after
 * the first read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.DataProviders.EvaluationLead
{
    public class RegistrationWebApiSettingsProvider : IRegistrationWebApiSettingsProvider
    {
        private const string RegistrationWebApiDefaultStageKeyName = "RegistrationWebApi_Default";
        private readonly IDictionary<string, string> registrationWebApiHosts;
        private string registrationStage;

        public RegistrationWebApiSettingsProvider(IDictionary<string, string> registrationWebApiHosts)
        {
            Require.NotEmpty(registrationWebApiHosts);
            this.registrationWebApiHosts = registrationWebApiHosts;
        }

        private string GetRegistrationStage()
        {
            // Both lookups ignore case. For example, {RegistrationWebApi_Default: "Prod", Prod:
            // "host-a"} resolves to "host-a". If either key is missing, First throws
            // InvalidOperationException.
            var registrationWebApiDefaultStage = registrationWebApiHosts
                .First(pc => pc.Key.Equals(RegistrationWebApiDefaultStageKeyName, StringComparison.InvariantCultureIgnoreCase)).Value;

            return registrationWebApiHosts
                .First(pc => pc.Key.Equals(registrationWebApiDefaultStage, StringComparison.InvariantCultureIgnoreCase))
                .Value;
        }

        /// <summary>
        /// The first access computes and stores the value, and later accesses reuse it even if the
        /// dictionary changes.
        /// </summary>
        public string RegistrationWebApiEndpoint => registrationStage ?? (registrationStage = GetRegistrationStage());
    }
}
