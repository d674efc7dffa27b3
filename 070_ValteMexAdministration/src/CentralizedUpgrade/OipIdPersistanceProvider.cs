/*
 * Keeps a single GUID in the registry, as a string value named CentralizedUpgradeOipId, through
 * the injected IOipRegistry. SetId writes the GUID as text and GetId parses that text back.
 */
using System;
using Microsoft.Win32;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.CentralizedUpgrade
{
    internal class OipIdPersistanceProvider : IOipIdPersistanceProvider
    {
        public const string CentralizedUpgradeOipId = "CentralizedUpgradeOipId";
        private readonly IOipRegistry oipRegistry;

        public OipIdPersistanceProvider(IOipRegistry oipRegistry)
        {
            Require.NotNull(oipRegistry, "oipRegistry");

            this.oipRegistry = oipRegistry;
        }

        public Guid GetId()
        {
            // Guid.Parse throws when the stored text is not a GUID, and no default value is
            // supplied here.
            return Guid.Parse(oipRegistry.GetValueKeyAsString(CentralizedUpgradeOipId));
        }

        public void SetId(Guid value)
        {
            oipRegistry.SetKey(CentralizedUpgradeOipId, value.ToString(), RegistryValueKind.String);
        }
    }
}
