/*
 * Keeps the IsExternal registry value in step with the IsExternal option. A true option always
 * overwrites the stored value, while false is written only when nothing meaningful is stored. For
 * example, a stored "True" with the option false stays "True".
 */
using Microsoft.Win32;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Common.OIP
{
    public class OipServerSourceUpdater : IOipServerSourceUpdater
    {
        private const string IsExternalKeyName = "IsExternal";
        private readonly IOptions options;
        private readonly IOipRegistry oipRegistry;

        public OipServerSourceUpdater(IOptions options, IOipRegistry oipRegistry)
        {
            Require.NotNull(options, nameof(options));
            Require.NotNull(oipRegistry, nameof(oipRegistry));

            this.options = options;
            this.oipRegistry = oipRegistry;
        }

        public void UpdateSource()
        {
            // Empty or whitespace-only counts as unset.
            if (string.IsNullOrWhiteSpace(GetSourceRegistryValue()) || options.IsExternal)
            {
                SetSourceRegistryValue(options.IsExternal);
            }
        }

        private string GetSourceRegistryValue()
        {
            return oipRegistry.GetValueKeyAsString(IsExternalKeyName);
        }

        private void SetSourceRegistryValue(bool value)
        {
            // Stored as the text of bool.ToString, "True" or "False".
            oipRegistry.SetKey(IsExternalKeyName, value.ToString(), RegistryValueKind.String);
        }
    }
}
