/*
 * Keeps the registration-form state in a registry value named RegForm under the installer key.
 * StoreLeadInfoOption copies the RegForm option into the registry only when that option is set and
 * nothing is stored yet. As a result, it never overwrites an existing value, including the
 * Finished marker that SetRegFormFinished writes.
 */
using Microsoft.Win32;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Registry;

namespace ValteMex.Administration.DataProviders
{
    public class EvaluationLeadRegistrationFormRegistryProvider : IEvaluationLeadRegistrationFormRegistryProvider
    {
        private readonly IRegistryProvider registryProvider;
        private readonly ILogger log;
        private readonly IOptions options;

        public EvaluationLeadRegistrationFormRegistryProvider(IRegistryProvider registryProvider, ILoggerFactory loggerFactory, IOptions options)
        {
            Require.NotNull(registryProvider, nameof(registryProvider));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(options, nameof(options));

            log = loggerFactory.Create(this);
            this.registryProvider = registryProvider;
            this.options = options;
        }

        public void StoreLeadInfoOption()
        {
            if (string.IsNullOrEmpty(options.RegForm))
            {
                return;
            }

            if (string.IsNullOrEmpty(GetRegFormKeyValue()))
            {
                SetRegFormKey(options.RegForm);
            }
        }

        public void SetRegFormFinished()
        {
            SetRegFormKey("Finished");
        }

        /// <summary>
        /// Returns an empty string when the value cannot be read, which StoreLeadInfoOption treats
        /// as nothing stored.
        /// </summary>
        public string GetRegFormKeyValue()
        {
            if (registryProvider.TryGetValueAsString(RegistryKeys.InstallerRegPath, "RegForm", out var value))
            {
                return value;
            }

            return string.Empty;
        }

        /// <summary>
        /// Logs before and after the write; the second message appears only if SetValue returns
        /// without throwing.
        /// </summary>
        private void SetRegFormKey(string newValue)
        {
            log.Info("Adding " + newValue + " to registryProvider RegForm");
            registryProvider.SetValue(@"ValteMex\Installer", "RegForm", newValue, RegistryValueKind.String);
            log.Info("Registry updated RegForm");
        }
    }
}
