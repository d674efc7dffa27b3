using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Pollers.Framework.Exceptions;

namespace ValteMex.Orion.Pollers.Framework
{
    /// <summary>
    /// Casts the settings a poller is handed to the type it works with; null or another type is
    /// refused with InvalidPollerSettingsException.
    /// </summary>
    public static class SettingsHelper
    {
        public static T ValidateGlobalSettings<T>(GlobalSettingsBase settings) where T : GlobalSettingsBase
        {
            return Validate<T>(settings, "globalSettings");
        }

        public static T ValidateSettings<T>(SettingsBase settings) where T : SettingsBase
        {
            return Validate<T>(settings, "nodeSettings");
        }

        public static T ValidateCredentials<T>(Credential credentials) where T : Credential
        {
            return Validate<T>(credentials, "credentials");
        }

        public static T ValidatePollerSettings<T>(this PollerSettingsBase settings) where T : PollerSettingsBase
        {
            return Validate<T>(settings, "pollerSettings");
        }

        public static T ValidateInventorySettings<T>(this InventorySettingsBase settings) where T : InventorySettingsBase
        {
            return Validate<T>(settings, "inventorySettings");
        }

        private static T Validate<T>(object settings, string name) where T : class
        {
            var typed = settings as T;
            if (typed == null)
            {
                throw new InvalidPollerSettingsException(
                    string.Format("Expected {0}, got {1}", typeof(T).Name, settings == null ? "null" : settings.GetType().Name), name);
            }
            return typed;
        }
    }
}
