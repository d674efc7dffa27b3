/*
 * Reports whether FIPS mode is on by reading the Enabled value under the FIPS algorithm policy key
 * in LocalMachine through the injected registry provider, and logs the raw value read at debug
 * level.
 */
using System;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Registry;

namespace ValteMex.Administration.Utils.Helpers
{
    public class EnvironmentSettingsProvider : IEnvironmentSettingsProvider
    {
        private readonly ILogger logger;
        private readonly IRegistryProvider registryProvider;

        public EnvironmentSettingsProvider(Func<Type, ILogger> loggerFactory, IRegistryProvider registryProvider)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(registryProvider, nameof(registryProvider));

            this.logger = loggerFactory(this.GetType());
            this.registryProvider = registryProvider;
        }

        public bool IsFipsEnabled()
        {
            int retval;
            this.registryProvider.TryGetValueAsInt32(RegistryKeys.FipsKey, "Enabled", out retval);

            this.logger.Debug($"{nameof(this.IsFipsEnabled)} registry value: {retval}");

            // When the key or value is missing, TryGetValueAsInt32 leaves retval at 0, so a
            // missing setting counts as disabled and only a positive value counts as enabled.
            return retval > 0;
        }
    }
}
