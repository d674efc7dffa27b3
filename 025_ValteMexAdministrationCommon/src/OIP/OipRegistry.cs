/*
 * Wraps IRegistryProvider for OIP values. Reads go through the RegistryKeys.OipImprovementRegPath
 * constant, while writes go to a literal subkey path.
 */
using Microsoft.Win32;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Registry;

namespace ValteMex.Administration.Common.OIP
{
    public class OipRegistry : IOipRegistry
    {
        private readonly IRegistryProvider registryProvider;

        public OipRegistry(IRegistryProvider registryProvider)
        {
            Require.NotNull(registryProvider, nameof(registryProvider));
            this.registryProvider = registryProvider;
        }

        public string GetValueKeyAsString(string valueKey)
        {
            // The success flag of the Try call is ignored; the method returns whatever the out
            // parameter holds.
            registryProvider.TryGetValueAsString(RegistryKeys.OipImprovementRegPath, valueKey, out var valueValue);
            return valueValue;
        }

        public int GetValueKeyAsInt32(string valueKey)
        {
            // As with string reads, a failed lookup is not reported and the out value is returned
            // as it stands.
            registryProvider.TryGetValueAsInt32(RegistryKeys.OipImprovementRegPath, valueKey, out var valueValue);
            return valueValue;
        }

        public void SetKey(string valueKey, object value, RegistryValueKind valueKind)
        {
            registryProvider.SetValue("ValteMex\\Orion\\Improvement", valueKey, value, valueKind);
        }
    }
}
