using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Topology.Pollers.Results;
using ValteMex.Topology.Pollers.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ValteMex.Topology.Pollers.SNMP
{
    /// <summary>
    /// Shared base for the forwarding-table pollers: it checks settings, then passes control to the
    /// subclass DoPoll or DoInventory.
    /// </summary>
    public abstract class Layer2PollerBase : TopologyPollerBase
    {
        private string pollerType;

        /// <summary>
        /// Polling operation for single node
        /// </summary>
        /// <seealso cref="DoPoll"/>
        /// <returns>
        /// Result of node's polling. Derived type of result base depends on specific poller behavior.
        /// </returns>
        protected abstract NodeLayer2Result DoPoll();

        /// <summary>
        /// Inventory operation for single node
        /// </summary>
        /// <seealso cref="DoInventory"/>
        /// <returns>Result of node's inventory. Must be derived from <see cref="ValteMex.Orion.Pollers.Framework.InventoryPollerResult"/>></returns>
        protected abstract InventoryPollerResult DoInventory();

        /// <summary>
        /// gets pre-processed poller settings of current node
        /// </summary>
        protected VlanIDsPollerSettings PollerSettings { get; set; }

        /// <summary>
        /// gets inventory settings of current node
        /// </summary>
        protected VlanIDsInventorySettings InventorySettings { get; set; }

        /// <summary>
        /// Gets poller description for JSON framework structure
        /// </summary>
        public override PollerDescription Description
        {
            get
            {
                return new PollerDescription()
                {
                    PollerType = pollerType,
                    ResultType = typeof(NodeLayer2Result).Name
                };
            }
        }

        protected Layer2PollerBase(string pollerType)
            : base()
        {
            // An empty type is rejected as well as null, since Description publishes this value as
            // the poller type.
            if (String.IsNullOrEmpty(pollerType))
                throw new ArgumentNullException(nameof(pollerType));

            this.pollerType = pollerType;
        }

        /// <summary>
        /// Creates an instance of poller's result
        /// </summary>
        /// <returns></returns>
        protected override PollerResultBase CreateResultInstance()
        {
            return new NodeLayer2Result();
        }

        /// <summary>
        /// Internally performs operation common for all descendant node pollers and
        /// calls <see cref="DoPoll"/> for specific poller functionality to be performed.
        /// </summary>
        /// <param name="pollerSettings">
        /// poller settings to operate on
        /// </param>
        /// <returns>
        /// Result of single node polling as derived from <see cref="ValteMex.Orion.Pollers.Framework.PollerResultBase"/>
        /// </returns>
        protected override PollerResultBase DoPoll(PollerSettingsBase pollerSettings)
        {
            // Settings are checked and stored before DoPoll runs, because subclasses read
            // PollerSettings while polling.
            PollerSettings = SettingsHelper.ValidatePollerSettings<VlanIDsPollerSettings>(pollerSettings);

            return DoPoll();
        }

        /// <summary>
        /// Internally performs operation common for all descendant node pollers and
        /// calls <see cref="DoInventory"/> for specific poller functionality to be performed.
        /// </summary>
        /// <param name="inventorySettings">
        /// current node inventory settings 
        /// </param>
        /// <returns>
        /// Result of single node inventory as derived from <see cref="ValteMex.Orion.Pollers.Framework.InventoryResultBase"/>
        /// </returns>
        protected override InventoryResultBase DoInventory(InventorySettingsBase inventorySettings)
        {
            InventorySettings = SettingsHelper.ValidateInventorySettings<VlanIDsInventorySettings>(inventorySettings);

            return DoInventory();
        }

        /// <summary>
        /// Adds rows to entries and never clears it, so several calls, one per VLAN, build one
        /// shared list.
        /// </summary>
        protected void GetL2Entries(ref List<Layer2TopologyItem> entries, int? vlanID, string portOID, string macOID, string statusOID)
        {
            var corrPortOid = SnmpHelper.CorrectMissingDotInOID(portOID);
            // Column order fixes the indexes below: table[1] is port, table[2] is status, table[3]
            // is address. table[0] is used only as the row count.
            var tableOids = new[] { portOID, statusOID, macOID };

            var table = base.GetTable((IEnumerable<string>)tableOids);

            // A null or empty table adds nothing and raises no error; callers find out from an
            // empty list.
            if (table != null && table.Length != 0)
                for (int i = 0; i < table[0].Length; i++)
                    entries.Add(new Layer2TopologyItem()
                    {
                        VlanId = vlanID,
                        Port = table[1][i] != null ? Convert.ToInt32(table[1][i].NumberValue) : 0,
                        Status = table[2][i] != null ? Convert.ToInt32(table[2][i].NumberValue) : 0,
                        MacAddress = table[3][i] != null ? table[3][i].HexValue : (
                                                     table[1][i] != null ? GetMacAddressesFromPortOID(corrPortOid, table[1][i].OID) : string.Empty)
                    });
        }

        /// <summary>
        /// Rebuilds a hardware address from the last six decimal parts of a row OID. For example,
        /// the suffix ".5.0.26.43.60.77.94" gives "001A2B3C4D5E".
        /// </summary>
        internal static string GetMacAddressesFromPortOID(string prefix, string oid)
        {
            if (!String.IsNullOrEmpty(oid) && oid.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                // The first part after the prefix is empty, because the prefix has no trailing
                // dot.
                string[] decValues = oid.Substring(prefix.Length).Split('.');

                if (decValues.Length >= 6)
                {
                    var sb = new StringBuilder();
                    int valIndex = 1;
                    int convertedValues = 0;
                    // Goes backwards from the end and inserts each part at the front, so the bytes
                    // end up in their original order.
                    for (; valIndex <= 6; valIndex++)
                    {
                        int intVal;
                        if ((decValues.Length - valIndex >= 0) && int.TryParse(decValues[decValues.Length - valIndex], out intVal))
                        {
                            // PadLeft turns single-digit values into two digits, for example 5
                            // becomes "05".
                            string hexVal = intVal.ToString("X").PadLeft(2, '0');
                            sb.Insert(0, hexVal);
                            convertedValues++;
                        }
                    }

                    // If any of the six parts is not a number, an empty string is returned instead
                    // of a partial address.
                    if (convertedValues == 6)
                        return sb.ToString();
                }
            }

            return string.Empty;
        }
    }
}
