/*
 * Collects spanning tree data over SNMP: a bridge ID built from two scalar values, plus one
 * SpanningTreePortItem per row of a six-column port table. DoInventory reports support only when a
 * get-next returns values under both the bridge address OID and the port column OID. DoPoll reads
 * the two base values and fetches the table, accepting a partial table on a table error.
 * ParsePortInformation then maps each row to a port item, using defaults for missing cells.
 * FilterValidPortInformation drops rows whose designated values are missing, whose state is 0 or
 * whose designated bridge is all zeros.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Topology.Pollers.Results;
using ValteMex.Topology.Pollers.Settings;

namespace ValteMex.Topology.Pollers.SNMP
{
    public class Layer2Dot1DStp : TopologyPollerBase
    {
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode",
           Justification = "Public API declaration" )]
        public const string PollerType = "N.Topology_STP.SNMP.Dot1dStp";
        
        protected override PollerResultBase CreateResultInstance()
        {
            return new SpanningTreeResult();
        }

        /// <summary>
        /// A new description object is built on every read, pairing the PollerType constant with
        /// the result type's class name.
        /// </summary>
        public override PollerDescription Description
        {
            get
            {
                return new PollerDescription
                {
                    PollerType = PollerType,
                    ResultType = typeof(SpanningTreeResult).Name,
                };
            }
        }

        /// <summary>
        /// Set by DoInventory after validation. No other member of this class reads it.
        /// </summary>
        protected TopologyInventorySettings InventorySettings
        {
            get;
            set;
        }

        protected override InventoryResultBase DoInventory(InventorySettingsBase inventorySettings)
        {
            InventorySettings =
                SettingsHelper.ValidateInventorySettings<TopologyInventorySettings>(inventorySettings);

            try
            {
                List<string> oids = new List<string>
                {
                    OIDs.Topology.Stp.Dot1DBaseBridgeAddress,
                    OIDs.Topology.Stp.Dot1DStpPort,
                };

                // Next OIDs have to be different
                var siblingOids = GetNextOids(oids);

                // The two prefix tests are independent, so each requested OID must have produced
                // at least one returned OID under its own prefix before support is reported.
                bool contentDot1DBaseBridgeAddress =
                    siblingOids.Any(oid => oid.OID.StartsWith(OIDs.Topology.Stp.Dot1DBaseBridgeAddress));

                bool contentDot1DStpPort = siblingOids.Any(oid => oid.OID.StartsWith(OIDs.Topology.Stp.Dot1DStpPort));

                if (contentDot1DBaseBridgeAddress && contentDot1DStpPort)
                    return InventoryPollerResult.SupportedResult;
            }
            catch (SnmpResponseException ex)
            {
                // Error 31002 means not supported. Other SNMP errors are rethrown.
                if (ex.ErrorNumber == 31002u)
                    return InventoryPollerResult.NotSupportedResult;

                throw;
            }
            return InventoryPollerResult.NotSupportedResult;
        }

        protected override PollerResultBase DoPoll(PollerSettingsBase pollerSettings)
        {
            LogPoll();

            // Outcome stays Unknown unless the base values arrive, in which case it becomes
            // Success.
            SpanningTreeResult result = new SpanningTreeResult
                                            {
                                                Outcome = ResultState.Unknown
                                            };

            // Poll base 
            string[] baseOids = new[]
                                    {
                                        OIDs.Topology.Stp.Dot1DStpPriority,
                                        OIDs.Topology.Stp.Dot1DBaseBridgeAddress
                                    };

            List<ValteMex.Net.SNMP.COID> baseOidsResult = GetNextOids(baseOids.ToList());

            if (baseOidsResult.Count > 0)
            {
                // The ID is the hex of the priority followed by the hex of the bridge address, in
                // baseOids order. For example, if HexValue gave "8000" and "001122334455",
                // BridgeID would be "8000001122334455".
                string bridgeId = baseOidsResult[0].HexValue + baseOidsResult[1].HexValue;
                result.BridgeID = bridgeId;

                string[] columnOids = new[]
                                      {
                                          OIDs.Topology.Stp.Dot1DStpPort,
                                          OIDs.Topology.Stp.Dot1DStpPortState,
                                          OIDs.Topology.Stp.Dot1DStpPortEnable,
                                          OIDs.Topology.Stp.Dot1DStpPortDesignedRoot,
                                          OIDs.Topology.Stp.Dot1DStpPortDesignedBridge,
                                          OIDs.Topology.Stp.Dot1DStpPortDesignedPort,
                                      };
                
                ValteMex.Net.SNMP.COID[][] columnResult;
                try
                {
                    columnResult = GetTable(columnOids);
                }
                catch (SnmpTableResponseException ex)
                {
                    log.Warn("Using partial STP results", ex);
                    // A partial table can hold null cells, which ParsePortInformation turns into
                    // defaults and the filter then removes. A null PartialResult would make
                    // ParsePortInformation throw ArgumentNullException.
                    columnResult = ex.PartialResult;
                }

                var parsedPortInformation = ParsePortInformation(columnResult);
                result.PortInfo = FilterValidPortInformation(parsedPortInformation).ToArray();
                // Success is set even when no port rows survive filtering.
                result.Outcome = ResultState.Success;
            }
            else
            {
                // The Outcome stays Unknown alongside this error.
                result.Error = new ResultError(
                    4000,
                    "No STP entries were collected from device");
            }

            return result;
        }

        /// <summary>
        /// Parses Port Information from Oid Table 
        /// </summary>
        /// <param name="oids"> table with defined oid order </param>
        /// <returns>List of SpanningTreePortItem</returns>
        /// <remarks>Order of Oid in table is given by the order of Oids in columnOids</remarks>
        private IEnumerable<SpanningTreePortItem> ParsePortInformation(IList<ValteMex.Net.SNMP.COID[]> oids)
        {
            if (oids == null)
            {
                throw new ArgumentNullException("oids");
            }

            List<SpanningTreePortItem> resultList = new List<SpanningTreePortItem>();

            if (oids.Count > 0)
            {
                // The length of column 0 sets the row count. Columns 1 to 6 hold the six column
                // OIDs in order, and every column is indexed by the same row position.
                for (int i = 0; i < oids[0].Length; i++)
                {
                    int port = GetValue(oids[1][i],
                        oid => (int) oid.NumberValue, 0);

                    int portState = GetValue(oids[2][i],
                        oid => (int) oid.NumberValue, 0);

                    // Only a numeric value of exactly 1 means enabled. A value of 2, or a missing
                    // cell, gives false.
                    bool portEnable = GetValue(oids[3][i],
                        oid => ((int)oid.NumberValue) == 1, false);

                    string portDesignatedRoot = GetValue(oids[4][i],
                        oid => oid.HexValue, null);

                    string portDesignatedBridge = GetValue(oids[5][i],
                        oid => oid.HexValue, null);

                    string portDesignatedPort = GetValue(oids[6][i],
                        oid => oid.HexValue, null);

                    var portInfo = new SpanningTreePortItem()
                                       {
                                           Port = port,
                                           PortState = portState,
                                           PortEnable = portEnable,
                                           PortDesignatedRoot = portDesignatedRoot,
                                           PortDesignatedBridge = portDesignatedBridge,
                                           PortDesignatedPort = portDesignatedPort
                                       };

                    resultList.Add(portInfo);
                }
            }

            return resultList;
        }

        /// <summary>
        /// Helper function to assign default value if OID isn't present
        /// </summary>
        /// <typeparam name="T">Type of desired value</typeparam>
        /// <param name="oid">snmp value to evaluate</param>
        /// <param name="func">function which returns desired value</param>
        /// <param name="defaultValue">default value</param>
        /// <returns>Returns type <typeparamref name="T"/> </returns>
        private static T GetValue<T>(ValteMex.Net.SNMP.COID oid, Func<ValteMex.Net.SNMP.COID, T> func, T defaultValue)
        {
            // func runs only for a non-null cell, so a cast overflow inside it still propagates to
            // the caller.
            return oid != null ? func(oid) : defaultValue;
        }
        
        private IEnumerable<SpanningTreePortItem> FilterValidPortInformation(
            IEnumerable<SpanningTreePortItem> source)
        {
            // The null checks must come before the second Where, which calls Any on
            // PortDesignatedBridge. A designated bridge that is empty or made only of '0'
            // characters fails Any and is dropped as well.
            return source.Where(item => 
                // Skip when 'default' bridge cannot be determined or was fresh booted
                item.PortDesignatedBridge != null
                && item.PortDesignatedRoot != null
                && item.PortDesignatedPort != null
                && item.PortState != 0)
                .Where(item => 
                    // Validation of "0000000000000000" as DesignatedBridge which indicates invalid stp information
                    item.PortDesignatedBridge.Any(symbol => symbol != '0'));
        }
    }
}
