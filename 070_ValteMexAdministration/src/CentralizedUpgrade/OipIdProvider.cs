/*
 * Supplies two GUIDs: a machine id parsed from the registry value "UserID", and a session id read
 * from the persistence provider. Each is read only on first access and then cached by its Lazy.
 * CreateNewIdForSession stores a fresh GUID and builds a new Lazy, so the next OipIdForSession
 * read returns the newly stored value instead of the cached one.
 */
using System;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.CentralizedUpgrade
{
    internal class OipIdProvider : IOipIdProvider
    {
        public const string MachineIdKey = "UserID";
        
        /// <summary>
        /// This field is not readonly because CreateNewIdForSession replaces the Lazy instance.
        /// </summary>
        private Lazy<Guid> centralizedUpgradeSessionId;
        private readonly Lazy<Guid> machineId;

        private readonly IOipIdPersistanceProvider oipIdPersistanceProvider;

        public OipIdProvider(IOipIdPersistanceProvider oipIdPersistanceProvider,
            IOipRegistry oipRegistry)
        {
            Require.NotNull(oipIdPersistanceProvider, "oipIdPersistanceProvider");
            Require.NotNull(oipRegistry, "oipRegistry");

            this.oipIdPersistanceProvider = oipIdPersistanceProvider;
            machineId = new Lazy<Guid>(() => Guid.Parse(oipRegistry.GetValueKeyAsString(MachineIdKey)));

            InitCentralizedUpgradeSessionId();
        }

        public void CreateNewIdForSession()
        {
            oipIdPersistanceProvider.SetId(Guid.NewGuid());
            // Without the new Lazy, an id that was already read would keep returning the old GUID.
            InitCentralizedUpgradeSessionId();
        }

        public Guid OipIdForSession
        {
            get { return centralizedUpgradeSessionId.Value; }
        }

        public Guid MachineId
        {
            get { return machineId.Value; }
        }

        private void InitCentralizedUpgradeSessionId()
        {
            centralizedUpgradeSessionId = new Lazy<Guid>(oipIdPersistanceProvider.GetId);
        }
    }
}
