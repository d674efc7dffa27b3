/*
 * Builds SQL query text for alerts, keyed by alert object type, along with the net-object prefix
 * and parent-object filter for that type. Every lookup uses the same order: the definitions from
 * installed modules come first, then the built-in maps in this class, then a query or prefix taken
 * from the cached NetObjectTypes list. FormatAlertQuery adds extra columns to the front of a
 * template's select list and appends "WHERE 1=1 {0}". The returned text therefore still holds
 * format placeholders that the caller must fill with string.Format. All state is static: the
 * module list is read once when the type initializes, and NetObjectTypes is loaded lazily under a
 * lock.
 */
using System.Collections.Generic;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Models;
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// All members shown are static, so both maps, the module list and the NetObjectTypes cache are
    /// shared by every caller in the AppDomain. Code that changes the public dictionaries affects
    /// every later lookup.
    /// </summary>
    public class ModuleAlertsMap
	{
		/// <summary>
		/// Stores map from AlertType to alert query template
		/// </summary>
        public static Dictionary<string, string> _alertMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            {"Interface","\r\nSELECT AlertStatus.ActiveObject AS ActiveNetObject, 'I' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='Interface' \r\nINNER JOIN Interfaces WITH(NOLOCK) ON Interfaces.InterfaceID=AlertStatus.ActiveObject \r\nINNER JOIN Nodes WITH(NOLOCK) ON Interfaces.NodeID = Nodes.NodeID\r\n"},
            {"Custom Node Poller","\r\nSELECT Nodes.NodeID AS ActiveNetObject, 'N' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='Custom Node Poller' \r\nINNER JOIN CustomPollerAssignment WITH(NOLOCK) ON CustomPollerAssignment.CustomPollerAssignmentID=AlertStatus.ActiveObject \r\nINNER JOIN Nodes WITH(NOLOCK) ON CustomPollerAssignment.NodeID = Nodes.NodeID\r\n"},
            {"Custom Node Table Poller","\r\nSELECT CustomPollerStatusTable.Value AS CurrentValue, Nodes.NodeID AS ActiveNetObject, 'N' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='Custom Node Table Poller' \r\nINNER JOIN CustomPollerAssignment WITH(NOLOCK) ON CustomPollerAssignment.CustomPollerAssignmentID=AlertStatus.ActiveObject\r\nINNER JOIN CustomPollerStatusTable WITH(NOLOCK) ON CustomPollerStatusTable.UniqueID = AlertStatus.ActiveObject\r\nINNER JOIN Nodes WITH(NOLOCK) ON CustomPollerAssignment.NodeID = Nodes.NodeID\r\n"},
            {"Custom Interface Poller","\r\nSELECT Interfaces.InterfaceID AS ActiveNetObject, 'I' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='Custom Interface Poller' \r\nINNER JOIN CustomPollerAssignment WITH(NOLOCK) ON CustomPollerAssignment.CustomPollerAssignmentID=AlertStatus.ActiveObject \r\nINNER JOIN Interfaces WITH(NOLOCK) ON CustomPollerAssignment.InterfaceID=Interfaces.InterfaceID\r\nINNER JOIN Nodes WITH(NOLOCK) ON Interfaces.NodeID = Nodes.NodeID\r\n"},
            {"IPAM Networks","\r\nSELECT Nodes.NodeID AS ActiveNetObject, 'N' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType = 'IPAM Networks'\r\nLEFT JOIN IPAM_GroupReportView WITH(NOLOCK) ON AlertStatus.ActiveObject = IPAM_GroupReportView.GroupID\r\nLEFT JOIN Nodes WITH(NOLOCK) ON IPAM_GroupReportView.NodeID = Nodes.NodeID \r\n"},
            {"IPAM Nodes","\r\nSELECT AlertStatus.ActiveObject AS ActiveNetObject, 'IPAMN' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType = 'IPAM Nodes'\r\nLEFT JOIN IPAM_NodeReportView WITH(NOLOCK) ON AlertStatus.ActiveObject = IPAM_NodeReportView.IPNodeID\r\nLEFT JOIN Nodes WITH(NOLOCK) ON IPAM_NodeReportView.NodeID = Nodes.NodeID \r\n"},
            {"Virtual Machine","\r\nSELECT Nodes.NodeID AS ActiveNetObject, 'N' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='Virtual Machine' \r\nINNER JOIN VIM_VirtualMachines VM WITH(NOLOCK) ON VM.UUID = AlertStatus.ActiveObject \r\nINNER JOIN VIM_Hosts H WITH(NOLOCK) ON VM.HostID = H.HostID\r\nINNER JOIN Nodes WITH(NOLOCK) ON H.NodeID = Nodes.NodeID\r\n"},
            {"Wireless Controller","\r\nSELECT Nodes.NodeID AS ActiveNetObject, 'N' as NetObjectPrefix, Nodes.NodeID AS NodeID \r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='Wireless Controller' \r\nINNER JOIN NPM_NV_WL_CONTROLLERS_V WITH(NOLOCK) ON NPM_NV_WL_CONTROLLERS_V.NodeID=AlertStatus.ActiveObject \r\nINNER JOIN Nodes WITH(NOLOCK) ON NPM_NV_WL_CONTROLLERS_V.NodeID = Nodes.NodeID\r\n"},
            {"EnergyWise Entity","\r\nSELECT AlertStatus.ActiveObject AS ActiveNetObject, 'I' as NetObjectPrefix, Nodes.NodeID AS NodeID \r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='EnergyWise Entity' \r\nINNER JOIN NPM_NV_EW_ENTITY_V WITH(NOLOCK) ON NPM_NV_EW_ENTITY_V.OrionLink=AlertStatus.ActiveObject \r\nINNER JOIN Interfaces WITH(NOLOCK) ON Interfaces.InterfaceID=AlertStatus.ActiveObject \r\nINNER JOIN Nodes WITH(NOLOCK) ON Interfaces.NodeID = Nodes.NodeID\r\n"},
            {"Fibre Channel Port","\r\nSELECT Nodes.NodeID AS ActiveNetObject, 'N' as NetObjectPrefix, Nodes.NodeID AS NodeID \r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='Fibre Channel Port' \r\nINNER JOIN NPM_FCPorts_V WITH(NOLOCK) ON NPM_FCPorts_V.UnitID=substring(AlertStatus.ActiveObject,1,len(AlertStatus.ActiveObject)-10) and NPM_FCPorts_V.PortIndex=cast(RIGHT(AlertStatus.ActiveObject,10) as int)\r\nINNER JOIN Nodes WITH(NOLOCK) ON NPM_FCPorts_V.NodeID = Nodes.NodeID\r\n"},
            {"Fibre Channel Unit","\r\nSELECT Nodes.NodeID AS ActiveNetObject, 'N' as NetObjectPrefix, Nodes.NodeID AS NodeID \r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='Fibre Channel Unit' \r\nINNER JOIN NPM_FCUnits_V WITH(NOLOCK) ON NPM_FCUnits_V.UnitID=AlertStatus.ActiveObject\r\nINNER JOIN Nodes WITH(NOLOCK) ON NPM_FCUnits_V.NodeID = Nodes.NodeID\r\n"},
            {"Fibre Channel Sensor","\r\nSELECT Nodes.NodeID AS ActiveNetObject, 'N' as NetObjectPrefix, Nodes.NodeID AS NodeID \r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='Fibre Channel Sensor' \r\nINNER JOIN NPM_FCSensors_V WITH(NOLOCK) ON NPM_FCSensors_V.UnitID=substring(AlertStatus.ActiveObject,1,len(AlertStatus.ActiveObject)-10) and NPM_FCSensors_V.SensorIndex=cast(RIGHT(AlertStatus.ActiveObject,10) as int)\r\nINNER JOIN Nodes WITH(NOLOCK) ON NPM_FCSensors_V.NodeID = Nodes.NodeID\r\n"},
            {"Fibre Channel Revision","\r\nSELECT Nodes.NodeID AS ActiveNetObject, 'N' as NetObjectPrefix, Nodes.NodeID AS NodeID \r\nFROM AlertStatus\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='Fibre Channel Revision' \r\nINNER JOIN NPM_FCRevisions_V WITH(NOLOCK) ON NPM_FCRevisions_V.UnitID=substring(AlertStatus.ActiveObject,1,len(AlertStatus.ActiveObject)-10) and NPM_FCRevisions_V.RevisionIndex=cast(RIGHT(AlertStatus.ActiveObject,10) as int)\r\nINNER JOIN Nodes WITH(NOLOCK) ON NPM_FCRevisions_V.NodeID = Nodes.NodeID\r\n"},
            {"VSAN","\r\nSELECT NPM_VSANs_V.ID AS ActiveNetObject, 'NVS' as NetObjectPrefix, Nodes.NodeID AS NodeID \r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='VSAN' \r\nINNER JOIN NPM_VSANs_V WITH(NOLOCK) ON NPM_VSANs_V.ID=AlertStatus.ActiveObject\r\nINNER JOIN Nodes WITH(NOLOCK) ON NPM_VSANs_V.NodeID = Nodes.NodeID\r\n"},
            {"IP SLA QoS", "\r\nSELECT AlertStatus.ActiveObject AS ActiveNetObject, 'ISOP' as NetObjectPrefix, Nodes.NodeID AS NodeID \r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID  \r\nINNER JOIN VoIPOperationCurrentStats WITH(NOLOCK) ON AlertStatus.ObjectType='IP SLA QoS' AND AlertStatus.ActiveObject=VoIPOperationCurrentStats.VoipOperationInstanceID  \r\nINNER JOIN Nodes WITH(NOLOCK) ON Nodes.NodeID=VoIPOperationCurrentStats.NodeID  \r\n"},
            {"VoIP Infrastructure","\r\nSELECT AlertStatus.ActiveObject AS ActiveNetObject, 'N' as NetObjectPrefix, Nodes.NodeID AS NodeID \r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID  \r\nINNER JOIN VoipInterface WITH(NOLOCK) ON AlertStatus.ObjectType='VoIP Infrastructure'  AND AlertStatus.ActiveObject=VoipInterface.NodeID  \r\nINNER JOIN Nodes WITH(NOLOCK) ON Nodes.NodeID=VoipInterface.NodeID\r\n"},
            {"VoIP CallManager","\r\nSELECT AlertStatus.ActiveObject AS ActiveNetObject, 'VCCM' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID  \r\nINNER JOIN VoipCallManagerAlertStats WITH(NOLOCK) ON AlertStatus.ObjectType='VoIP CallManager'  AND AlertStatus.ActiveObject=VoipCallManagerAlertStats.NodeID  \r\nINNER JOIN Nodes WITH(NOLOCK) ON Nodes.NodeID=VoipCallManagerAlertStats.NodeID  \r\n"},
            {"APM: Application","\r\nSELECT APM_Application.ID AS ActiveNetObject, 'AA' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID \r\nINNER JOIN APM_Application WITH(NOLOCK) ON AlertStatus.ActiveObject = APM_Application.ID AND AlertStatus.ObjectType = 'APM: Application'\r\nINNER JOIN APM_CurrentApplicationStatus WITH(NOLOCK) ON APM_Application.ID=APM_CurrentApplicationStatus.ApplicationID\r\nINNER JOIN Nodes WITH(NOLOCK) ON Nodes.NodeID = APM_Application.NodeID {0}\r\n"},
            {"APM: Component","\r\nSELECT APM_Component.ID AS ActiveNetObject, 'AM' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID\r\nINNER JOIN APM_Component WITH(NOLOCK) ON AlertStatus.ActiveObject = APM_Component.ID AND AlertStatus.ObjectType = 'APM: Component'\r\nINNER JOIN APM_Application WITH(NOLOCK) ON APM_Component.ApplicationID = APM_Application.ID\r\nINNER JOIN APM_CurrentApplicationStatus WITH(NOLOCK) ON APM_Application.ID=APM_CurrentApplicationStatus.ApplicationID\r\nINNER JOIN Nodes WITH(NOLOCK) ON Nodes.NodeID = APM_Application.NodeID \r\n"},
            {"APM: Hardware Type","\r\nSELECT APM_HardwareTypeAlertData.ID AS ActiveNetObject, 'AHT' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID\r\nINNER JOIN APM_HardwareTypeAlertData WITH(NOLOCK) ON AlertStatus.ActiveObject = APM_HardwareTypeAlertData.ID AND AlertStatus.ObjectType = 'APM: Hardware Type'\r\nINNER JOIN Nodes WITH(NOLOCK) ON Nodes.NodeID = APM_HardwareTypeAlertData.NodeID\r\n"},
            {"APM: Hardware Sensor","\r\nSELECT APM_HardwareSensorAlertData.ID AS ActiveNetObject, 'AHS' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID\r\nINNER JOIN APM_HardwareSensorAlertData WITH(NOLOCK) ON AlertStatus.ActiveObject = APM_HardwareSensorAlertData.ID AND AlertStatus.ObjectType = 'APM: Hardware Sensor'\r\nINNER JOIN Nodes WITH(NOLOCK) ON Nodes.NodeID = APM_HardwareSensorAlertData.NodeID\r\n"},
            {"APM: Hardware","\r\nSELECT APM_HardwareAlertData.ID AS ActiveNetObject, 'AH' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID\r\nINNER JOIN APM_HardwareAlertData WITH(NOLOCK) ON AlertStatus.ActiveObject = APM_HardwareAlertData.ID AND AlertStatus.ObjectType = 'APM: Hardware'\r\nINNER JOIN Nodes WITH(NOLOCK) ON Nodes.NodeID = APM_HardwareAlertData.NodeID\r\n"},
            {"UCS Manager","\r\nSELECT Nodes.NodeID AS ActiveNetObject, 'N' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='UCS Manager' \r\nINNER JOIN NPM_UCSManagers_V WITH(NOLOCK) ON NPM_UCSManagers_V.NodeID=AlertStatus.ActiveObject\r\nINNER JOIN Nodes WITH(NOLOCK) ON NPM_UCSManagers_V.NodeID = Nodes.NodeID\r\n"},
            {"UCS Fabric","\r\nSELECT Nodes.NodeID AS ActiveNetObject, 'N' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='UCS Fabric' \r\nINNER JOIN NPM_UCSFabrics_V WITH(NOLOCK) ON NPM_UCSFabrics_V.ID=AlertStatus.ActiveObject\r\nINNER JOIN Nodes WITH(NOLOCK) ON NPM_UCSFabrics_V.NodeID = Nodes.NodeID\r\n"},
            {"UCS Chassis","\r\nSELECT NPM_UCSChassis_V.ID AS ActiveNetObject, 'NCH' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='UCS Chassis' \r\nINNER JOIN NPM_UCSChassis_V WITH(NOLOCK) ON NPM_UCSChassis_V.ID=AlertStatus.ActiveObject\r\nINNER JOIN Nodes WITH(NOLOCK) ON NPM_UCSChassis_V.NodeID = Nodes.NodeID\r\n"},
            {"UCS Blade","\r\nSELECT Nodes.NodeID AS ActiveNetObject, 'N' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='UCS Blade' \r\nINNER JOIN NPM_UCSBlades_V WITH(NOLOCK) ON NPM_UCSBlades_V.ID=AlertStatus.ActiveObject\r\nINNER JOIN Nodes WITH(NOLOCK) ON NPM_UCSBlades_V.NodeID = Nodes.NodeID\r\n"},
            {"UCS Fan","\r\nSELECT Nodes.NodeID AS ActiveNetObject, 'N' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='UCS Fan' \r\nINNER JOIN NPM_UCSFans_V WITH(NOLOCK) ON NPM_UCSFans_V.ID=AlertStatus.ActiveObject\r\nINNER JOIN Nodes WITH(NOLOCK) ON NPM_UCSFans_V.NodeID = Nodes.NodeID\r\n"},
            {"UCS Psu","\r\nSELECT Nodes.NodeID AS ActiveNetObject, 'N' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='UCS Psu' \r\nINNER JOIN NPM_UCSPsus_V WITH(NOLOCK) ON NPM_UCSPsus_V.ID=AlertStatus.ActiveObject\r\nINNER JOIN Nodes WITH(NOLOCK) ON NPM_UCSPsus_V.NodeID = Nodes.NodeID\r\n"},
            {"SEUM: Transaction","\r\nSELECT AlertStatus.ActiveObject AS ActiveNetObject, 'T' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID\r\nINNER JOIN SEUM_TransactionsAlertsData WITH(NOLOCK) ON AlertStatus.ActiveObject = SEUM_TransactionsAlertsData.TransactionId AND AlertStatus.ObjectType = 'SEUM: Transaction'\r\nLEFT JOIN Nodes WITH(NOLOCK) ON SEUM_TransactionsAlertsData.TransactionId = Nodes.NodeID AND Nodes.NodeID = 0 \r\n"},
            {"SEUM: Step","\r\nSELECT AlertStatus.ActiveObject AS ActiveNetObject, 'TS' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID\r\nINNER JOIN SEUM_TransactionStepsAlertsData WITH(NOLOCK) ON AlertStatus.ActiveObject = SEUM_TransactionStepsAlertsData.TransactionStepId AND AlertStatus.ObjectType = 'SEUM: Step'\r\nLEFT JOIN Nodes WITH(NOLOCK) ON SEUM_TransactionStepsAlertsData.TransactionStepId = Nodes.NodeID AND Nodes.NodeID = 0 \r\n"},
            {"SEUM: Location","\r\nSELECT AlertStatus.ActiveObject AS ActiveNetObject, 'L' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID\r\nINNER JOIN SEUM_AgentsAlertsData WITH(NOLOCK) ON AlertStatus.ActiveObject = SEUM_AgentsAlertsData.LocationId AND AlertStatus.ObjectType = 'SEUM: Location'\r\nLEFT JOIN Nodes WITH(NOLOCK) ON SEUM_AgentsAlertsData.LocationId = Nodes.NodeID AND Nodes.NodeID = 0 \r\n"},
            {"Watch List", "\r\nSELECT AlertStatus.ActiveObject AS ActiveNetObject, 'UW' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID\r\nINNER JOIN UDT_WatchList WITH(NOLOCK) ON AlertStatus.ActiveObject = UDT_WatchList.WatchID AND AlertStatus.ObjectType = 'Watch List' \r\nLEFT JOIN Nodes WITH(NOLOCK) ON UDT_WatchList.WatchID = Nodes.NodeID AND Nodes.NodeID = 0 \r\n"},
            {"UDT: Hostname", "\r\nSELECT AlertStatus.ActiveObject AS ActiveNetObject, 'UE-DNS' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID\r\nINNER JOIN UDT_HostNameAlert WITH(NOLOCK) ON AlertStatus.ActiveObject = UDT_HostNameAlert.ID AND AlertStatus.ObjectType = 'UDT: Hostname'\r\nLEFT JOIN Nodes WITH(NOLOCK) ON UDT_HostNameAlert.ID = Nodes.NodeID AND Nodes.NodeID = 0 \r\n"},
            {"UDT: Endpoint IP", "\r\nSELECT AlertStatus.ActiveObject AS ActiveNetObject, 'UE-IP' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID\r\nINNER JOIN UDT_NewIPAlert WITH(NOLOCK) ON AlertStatus.ActiveObject = UDT_NewIPAlert.ID AND AlertStatus.ObjectType = 'UDT: Endpoint IP'\r\nLEFT JOIN Nodes WITH(NOLOCK) ON UDT_NewIPAlert.ID = Nodes.NodeID AND Nodes.NodeID = 0 \r\n"},
            {"UDT: MACAddress", "\r\nSELECT AlertStatus.ActiveObject AS ActiveNetObject, 'UE-MAC' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\nFROM AlertStatus WITH(NOLOCK)\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID\r\nINNER JOIN UDT_NewMACAlert WITH(NOLOCK) ON AlertStatus.ActiveObject = UDT_NewMACAlert.ID AND AlertStatus.ObjectType = 'UDT: MACAddress' \r\nLEFT JOIN Nodes WITH(NOLOCK) ON UDT_NewMACAlert.ID = Nodes.NodeID AND Nodes.NodeID = 0 \r\n"}
        };

        /// <summary>
        /// FindNetObjectPrefix reads this map only when no module definition supplies a non-empty
        /// prefix. Its keys are matched case-insensitively. It has a "VoIP QoS" entry, which has no
        /// query template in _alertMap. The values are the text that GetParentNetObjectCondition
        /// expects before the colon of a net object id.
        /// </summary>
        public static Dictionary<string, string> _alerObjectPrefixes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "Interface", "I"},
            { "Custom Node Poller", "N"},
            { "Custom Node Table Poller", "N"},
            { "Custom Interface Poller", "I"},
            { "IPAM Networks", "N"},
            { "IPAM Nodes", "N"},
            { "Virtual Machine", "N"},
            { "Wireless Controller", "N"},
            { "EnergyWise Entity", "I"},
            { "Fibre Channel Port", "N"},
            { "Fibre Channel Unit", "N"},
            { "Fibre Channel Sensor", "N"},
            { "Fibre Channel Revision", "N"},
            { "VSAN", "NVS"},
            { "IP SLA QoS", "ISOP"},
            { "VoIP Infrastructure", "N"},
            { "VoIP CallManager", "VCCM"},
            { "VoIP QoS", "VCP"},
            { "APM: Application", "AA" },
            { "APM: Component", "AM" },
            { "APM: Hardware", "AH" },
            { "APM: Hardware Type", "AHT"},
            { "APM: Hardware Sensor", "AHS"},
            { "UCS Manager", "N"},
            { "UCS Fabric", "N"},
            { "UCS Chassis", "NCH"},
            { "UCS Blade", "N"},
            { "UCS Fan", "N"},
            { "UCS Psu", "N"},
            { "SEUM: Transaction", "T"},
            { "SEUM: Step", "TS"},
            { "SEUM: Location", "L"},
            { "Watch List", "UW"},
            { "UDT: Hostname", "UE-DNS"},
            { "UDT: Endpoint IP", "UE-IP"},
            { "UDT: MACAddress", "UE-MAC"}
        };

		/// <summary>
		/// Loads modules
		/// </summary>
		private static readonly IList<ModuleInfo> _modules = ModulesCollector.GetInstalledModules();

		/// <summary>
		/// Used only for the warning that GetTriggeredAlertsQuery writes when every source of a
		/// query template comes up empty.
		/// </summary>
		private static readonly Log _log = new Log();

	    /// <summary>
	    /// Guards only the first load of _netObjectTypes. No other member takes this lock.
	    /// </summary>
	    private static readonly object _syncRoot = new object();

	    #region NetObjectTypes
	    /// <summary>
	    /// Stays null until the first read of NetObjectTypes. The internal setter can also set it
	    /// back to null.
	    /// </summary>
	    private static NetObjectTypes _netObjectTypes;

	    /// <summary>
	    /// Loads the net object type list on first access and returns the cached instance
	    /// afterwards. GetDefaultTriggeredAlertsQuery, FillNetObjectTypeInfo and
	    /// FindNetObjectPrefix all read it, so any of them can trigger the load.
	    /// </summary>
	    public static NetObjectTypes NetObjectTypes
	    {
	        get
	        {
	            // The check outside the lock keeps later reads from locking once the list is
	            // loaded.
	            if (_netObjectTypes == null)
	            {
	                lock (_syncRoot)
	                {
	                    // The second check inside the lock means that when two threads both saw
	                    // null, only the first one to enter calls GetNetObjectTypes.
	                    if (_netObjectTypes == null)
	                    {
	                        // If GetNetObjectTypes returns null, the field stays null and the next
	                        // read tries the load again.
	                        _netObjectTypes = NetObjectTypeMgr.GetNetObjectTypes();
	                    }
	                }
	            }

	            return _netObjectTypes;
	        }
	        // Replaces the cached list without taking _syncRoot. Assigning null makes the next
	        // read reload from NetObjectTypeMgr.
	        internal set
            {
                _netObjectTypes = value;
            }
	    }
        #endregion

		/// <summary>
		/// Every fragment ends with a comma, so the next fragment or the template's own column list
		/// can follow it directly. The quoted {1} is not filled in this class. FormatAlertQuery
		/// passes this text as a format argument, and format arguments are never scanned for
		/// placeholders, so "{1}" reaches the caller unchanged.
		/// </summary>
		private const string _defaultFields = "CAST(AlertStatus.AlertDefID AS NVARCHAR(38)) AS AlertID,\r\n"
                                            + "AlertDefinitions.AlertName AS AlertName,\r\n" 
											+ "AlertStatus.TriggerTimeStamp AS AlertTime, \r\n"
                                            + "AlertStatus.ActiveObject AS ObjectID, \r\n"
                                            + "AlertStatus.ObjectName AS ObjectName,\r\n"
											+ "AlertStatus.ObjectType AS ObjectType,\r\n" 
											+ "AlertStatus.Acknowledged AS Acknowledged,\r\n" 
											+ "AlertStatus.AcknowledgedBy AS AcknowledgedBy, \r\n"
											+ "AlertStatus.AcknowledgedTime AS AcknowledgedTime, \r\n" 
											+ "AlertDefinitions.AlertName AS EventMessage,\r\n"
											+ "'{1}' AS MonitoredProperty, \r\n";

        /// <summary>
        /// Added so that every formatted query has a CurrentValue column. FormatAlertQuery leaves
        /// it out when the template already defines one, which avoids a duplicate column name.
        /// </summary>
        private const string _defaultCurrentValueField = "\r\nNULL AS CurrentValue,\r\n";
		
        /// <summary>
        /// The NULL interface columns give node queries the same column names as
        /// _interfaceToolsetFields, so results have one shape whichever variant is used.
        /// </summary>
        private const string _nodeToolsetFields = "Nodes.IP_Address AS IP_Address, \r\n"
                                                + "Nodes.DNS AS DNS, \r\n"
                                                + "Nodes.[SysName] AS [Sysname], \r\n"
                                                + "Nodes.[Community] AS [Community], \r\n"
                                                + "NULL AS InterfaceName, \r\n"
                                                + "NULL AS InterfaceIndex,";

        /// <summary>
        /// References Interfaces.* columns, so it is only valid when the template joins the
        /// Interfaces table. FormatAlertQuery checks for that with _interfacesRegex before choosing
        /// it.
        /// </summary>
        private const string _interfaceToolsetFields = "Nodes.IP_Address AS IP_Address, \r\n"           
                                                     + "Nodes.DNS AS DNS, \r\n"                           
                                                     + "Nodes.[SysName] AS [Sysname], \r\n"           
                                                     + "Nodes.[Community] AS [Community], \r\n"           
                                                     + "Interfaces.InterfaceName AS InterfaceName, \r\n"           
                                                     + "Interfaces.InterfaceIndex AS InterfaceIndex,";

        /// <summary>
        /// The \b anchors require the whole word. "Interfaces.InterfaceID" matches because the dot
        /// is a word boundary, while "VoipInterface" and "InterfaceID" alone do not.
        /// </summary>
        private static readonly Regex _interfacesRegex = new Regex(@"\bInterfaces\b",
            RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);

        /// <summary>
        /// Matches templates that already select a CurrentValue column, such as the "Custom Node
        /// Table Poller" entry, which selects CustomPollerStatusTable.Value under that name.
        /// </summary>
        private static readonly Regex _currentValueRegex = new Regex(@"\bas CurrentValue\b",
            RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);

        /// <summary>
        /// Turns a raw template into a query: it strips the leading SELECT, writes SELECT again
        /// followed by the optional fields and the original column list, and appends "WHERE 1=1
        /// {0}". The netObjectType argument does not affect the result.
        /// </summary>
        private static string FormatAlertQuery(string query, string netObjectType, bool includeDefaultFields, bool includeToolsetFields)
		{
			string result = null;

			// A null or empty template returns null, and no WHERE clause is added.
			if (!string.IsNullOrEmpty(query))
			{       
				// Trimming is required because the templates start with "\r\n", which would make
				// the StartsWith test below fail.
				result = query.Trim();

				// Text that does not start with SELECT gets no extra columns but still gets the
				// WHERE suffix appended.
				if (result.StartsWith("SELECT", StringComparison.OrdinalIgnoreCase))
				{
					// remove leading SELECT word
					result = result.Substring("SELECT".Length);

				    // Node columns are the default. When includeToolsetFields is false, this value
				    // is not used, because an empty string is passed instead.
				    string toolsetFields = _nodeToolsetFields;
                    // The match runs on the untrimmed query. That makes no difference, since
                    // trimming only removes whitespace.
                    if (includeToolsetFields && _interfacesRegex.IsMatch(query))
                    {
                        toolsetFields = _interfaceToolsetFields;
                    }

                    var currentValueField = _defaultCurrentValueField;
                    // This check runs even when includeDefaultFields is false, so the NULL
                    // CurrentValue column is added in every SELECT case unless the template
                    // defines its own.
                    if (_currentValueRegex.IsMatch(query))
				    {
				        currentValueField = string.Empty;
				    }

					// Fragments are placed in this order: default fields, toolset fields,
					// CurrentValue, then the template's columns. For "Custom Node Poller" with
					// both flags true, the result is "SELECT CAST(...) AS AlertID, ...
					// Nodes.IP_Address ..., NULL AS InterfaceIndex, NULL AS CurrentValue,
					// Nodes.NodeID AS ActiveNetObject, ... FROM AlertStatus ...". The node fields
					// are used there because that template never mentions Interfaces.
					result = string.Format("SELECT {0} {1} {2} {3}",
                        includeDefaultFields ? _defaultFields : string.Empty,
                        includeToolsetFields ? toolsetFields : string.Empty,
                        currentValueField,
                        result
                        );
				}

				// add where clause to specialize extended net object condition (network devices, interfaces, volumes etc) 
				result = string.Format("{0} WHERE 1=1 {{0}}", result);
			}

			// On success, the text ends with " WHERE 1=1 {0}". Because of 1=1, the SQL stays valid
			// when the caller replaces {0} with an empty string or with a condition that starts
			// with AND. The "APM: Application" template carries a second {0} of its own, and a
			// single string.Format call fills both.
			return result;
		}

		/// <summary>
		/// Returns the definition from the first module whose AlertType matches, even when that
		/// definition is null or empty. An empty match therefore ends the search through later
		/// modules, and GetTriggeredAlertsQuery then falls back to _alertMap.
		/// </summary>
		private static string GetTriggeredAlertsQueryDefinitionFromModulesInfo(string alertType)
		{
			foreach (var module in _modules)
			{
				foreach (var querydef in module.AlertQueryDefinitions)
				{
					if (querydef.AlertType.Equals(alertType, StringComparison.OrdinalIgnoreCase))
					{
						return querydef.TriggeredAlertsQueryDefinition;
					}
				}
			}

			return null;
		}

	    /// <summary>
	    /// Marking it Obsolete with error set to true turns any call to this overload into a
	    /// compile error.
	    /// </summary>
	    [Obsolete("Core-Split cleanup. If you need this member please contact Core team", true)]
	    public static string GetTriggeredAlertsQuery(string netObjectType)
	    {
	        return GetTriggeredAlertsQuery(netObjectType, false, false);
	    }

        /// <summary>
        /// Finds a template in this order: module definitions, then _alertMap, then a template
        /// generated from NetObjectTypes. The first non-empty one is formatted. A null or empty
        /// type, or no template from any source, returns null.
        /// </summary>
        public static string GetTriggeredAlertsQuery(string netObjectType, bool includeDefaultFields, bool includeToolsetFields)
		{
			if (string.IsNullOrEmpty(netObjectType))
			{
				return null;
			}

			var query = GetTriggeredAlertsQueryDefinitionFromModulesInfo(netObjectType);

            if (string.IsNullOrEmpty(query))
			{
				// On a miss, TryGetValue sets query to null, which the following check treats the
				// same as empty.
				_alertMap.TryGetValue(netObjectType, out query);
			}

			if (string.IsNullOrEmpty(query))
			{
                // This reads NetObjectTypes, so it may cause the first load of the type list.
                query = GetDefaultTriggeredAlertsQuery(netObjectType);
			}

			if (string.IsNullOrEmpty(query))
			{
				// Writes a warning naming the type, then returns null.
				_log.WarnFormat("ModuleAlertsMap.GetQueryForNetObjectType(): alert query tepmlate for type '{0}' was not found ", netObjectType);
				return null;
			}

            return FormatAlertQuery(query, netObjectType, includeDefaultFields, includeToolsetFields);
		}

        /// <summary>
		/// Returns alert query template for object type 
		/// </summary>
		private static string GetDefaultTriggeredAlertsQuery(string alertObjectType)
		{
		    // Takes the first NetObjectType whose Name matches case-insensitively. A null result
		    // means the type is unknown.
		    NetObjectType found = NetObjectTypes.Items.FirstOrDefault(i => i.Name.Equals(alertObjectType, StringComparison.OrdinalIgnoreCase));

            // Produces the same shape as the _alertMap entries. For a type with Prefix P, Name
            // Foo, Table T and IDField X, it selects 'P' as NetObjectPrefix, filters
            // ObjectType='Foo', and joins T on T.X=AlertStatus.ActiveObject. The table must have a
            // NodeID column for the final join to Nodes.
            return found==null 
                        ? null
                        : string.Format("\r\nSELECT AlertStatus.ActiveObject AS ActiveNetObject, '{0}' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\nFROM AlertStatus\r\nINNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='{1}' \r\nINNER JOIN {2} WITH(NOLOCK) ON {2}.{3}=AlertStatus.ActiveObject \r\nINNER JOIN Nodes WITH(NOLOCK) ON {2}.NodeID = Nodes.NodeID\r\n", found.Prefix, found.Name, found.Table, found.IDField);
        }

		/// <summary>
		/// Returns table name, IDField and NameField for object type. If object type is not found, empty values is returned
		/// </summary>
		private static void FillNetObjectTypeInfo(string alertType, ref string table, ref string idField, ref string nameField)
		{            
			// The first type with a matching name wins. When nothing matches, the method returns
			// without touching the ref arguments, so they keep whatever the caller put in them.
			foreach (var netObjectType in NetObjectTypes.Items)
			{
				if (netObjectType.Name.Equals(alertType, StringComparison.OrdinalIgnoreCase))
				{
					idField = netObjectType.IDField;
					nameField = netObjectType.NameField;
					table = netObjectType.Table;
					return;
				}
			}
		}

		/// <summary>
		/// Returns a template that selects node and net-object details for one active object.
		/// Module definitions with a non-empty ActiveObjectInfoQueryDefinition take priority.
		/// alertType must not be null, because the fallback builder calls ToLower on it.
		/// </summary>
		public static string GetActiveObjectInfoQueryTemplate(string alertType)
		{
			foreach (var module in _modules)
			{
				foreach (var querydef in module.AlertQueryDefinitions)
				{
					// AlertTypes should be distinct
					if (querydef.AlertType.Equals(alertType, StringComparison.OrdinalIgnoreCase)
						&& !string.IsNullOrEmpty(querydef.ActiveObjectInfoQueryDefinition))
					{
						return querydef.ActiveObjectInfoQueryDefinition;
					}
				}
			}

          // Reached when no module defines a non-empty active-object template for this type.
          return BuildActiveObjectInfoQueryTemplate(alertType);
        }

        /// <summary>
        /// Fills node, interface and alert-type table and column names into a SQL template chosen
        /// by a switch on the alert type. The WHERE clause ends in a {0} placeholder (written as
        /// {{0}} in the format string), which the caller fills with the object id.
        /// </summary>
        private static string BuildActiveObjectInfoQueryTemplate(string alertType)
        {
            // Every slot starts empty because FillNetObjectTypeInfo leaves its arguments unchanged
            // on a miss. A type missing from NetObjectTypes therefore produces SQL with blank
            // table and column names rather than an exception.
            string nodeId = string.Empty;
            string nodeName = string.Empty;
            string nodeTable = string.Empty;
            string interfaceId = string.Empty;
            string interfaceName = string.Empty;
            string interfaceTable = string.Empty;
            string netObjectId = string.Empty;
            string netObjectName = string.Empty;
            string netObjectTable = string.Empty;

            // Node and Interface details are looked up every time, including for alert types whose
            // template never uses the interface columns.
            FillNetObjectTypeInfo("Node", ref nodeTable, ref nodeId, ref nodeName);
            FillNetObjectTypeInfo("Interface", ref interfaceTable, ref interfaceId, ref interfaceName);
            FillNetObjectTypeInfo(alertType, ref netObjectTable, ref netObjectId, ref netObjectName);

            // The case labels are the lowercased forms of the alert type names, so matching
            // ignores case just as the dictionary lookups do.
            switch (alertType.ToLower())
            {
                case "custom node poller":
                case "custom node table poller":
                    // Both node and net-object columns come from the node row. SNMPGetType is
                    // added through CustomPollers, joined on o.PollerID. The WHERE clause compares
                    // the alert type's NameField column, unqualified by a table alias, against the
                    // quoted id.
                    return string.Format("\r\nSELECT n.{0} AS NodeID, n.{1} AS NodeName, n.{0} AS NetObjectID, n.{1} AS NetObjectName, cp.SNMPGetType \r\nFROM {2} AS o WITH(NOLOCK) \r\nINNER JOIN {3} AS n WITH(NOLOCK) on o.{0} = n.{0} \r\nINNER JOIN CustomPollers AS cp WITH(NOLOCK) on o.PollerID = cp.PollerID \r\nWHERE {4} = '{{0}}'\r\n", nodeId, nodeName, netObjectTable, nodeTable, netObjectName);
                case "custom interface poller":
                    // The object row is joined to the node and interface tables through the ID
                    // columns it shares with them. The interface supplies NetObjectID and
                    // NetObjectName.
                    return string.Format("\r\nSELECT n.{0} AS NodeID, n.{1} AS NodeName, i.{2} AS NetObjectID, i.{3} AS NetObjectName \r\nFROM {4} AS o WITH(NOLOCK) \r\nINNER JOIN {5} AS n WITH(NOLOCK) on o.{0} = n.{0} \r\nINNER JOIN {6} AS i WITH(NOLOCK) on o.{2} = i.{2} \r\nWHERE {7} = '{{0}}'\r\n", nodeId, nodeName, interfaceId, interfaceName, netObjectTable, nodeTable, interfaceTable, netObjectName);
                case "voip qos":
                    // Returns two ids, SourceSiteID and DestSiteID, and puts {0} without quotes,
                    // so the value substituted there must be numeric SQL text.
                    return string.Format("\r\nSELECT n.{0} AS NodeID, n.{1} AS NodeName, o.SourceSiteID AS NetObjectID, o.DestSiteID AS NetObjectID2, o.{2} AS NetObjectName \r\nFROM {3} AS o WITH(NOLOCK) \r\nINNER JOIN {4} AS n WITH(NOLOCK) on o.{0} = n.{0} \r\nWHERE o.{5} = {{0}}\r\n", nodeId, nodeName, netObjectName, netObjectTable, nodeTable, netObjectId);
                case "energywise entity":
                    // Like the custom interface poller template, except that the filter is on the
                    // alert type's IDField column instead of its NameField column.
                    return string.Format("\r\nSELECT n.{0} AS NodeID, n.{1} AS NodeName, i.{2} AS NetObjectID, i.{3} AS NetObjectName \r\nFROM {4} AS o WITH(NOLOCK) \r\nINNER JOIN {5} AS n WITH(NOLOCK) on o.{0} = n.{0} \r\nINNER JOIN {6} AS i WITH(NOLOCK) on o.{2} = i.{2} \r\nWHERE o.{7} = '{{0}}'\r\n", nodeId, nodeName, interfaceId, interfaceName, netObjectTable, nodeTable, interfaceTable, netObjectId);
                case "ipam networks":
                case "ipam nodes":
                    // The LEFT JOIN keeps rows whose NodeID has no node, leaving the node columns
                    // NULL. The join uses the column i.NodeID by that name, not the Node type's
                    // IDField.
                    return string.Format("\r\nSELECT n.{0} AS NodeID, n.{1} AS NodeName, n.{0} AS NetObjectID, i.{2} AS NetObjectName \r\nFROM {3} AS i WITH(NOLOCK) \r\nLEFT JOIN {4} AS n WITH(NOLOCK) ON (n.{0}=i.NodeID)\r\nWHERE i.{5} = '{{0}}'\r\n", nodeId, nodeName, netObjectName, netObjectTable, nodeTable, netObjectId);
                case "ip sla qos":
                    // The node is found through o.SourceNodeID, and the id placeholder is
                    // unquoted, so a numeric value is expected.
                    return string.Format("\r\nSELECT n.{0} AS NodeID, n.{1} AS NodeName, o.{2} AS NetObjectID, o.{3} AS NetObjectName \r\nFROM {4} AS o WITH(NOLOCK) \r\nINNER JOIN {5} AS n WITH(NOLOCK) on  o.SourceNodeID = n.{0} \r\nWHERE o.{2} = {{0}}\r\n", nodeId, nodeName, netObjectId, netObjectName, netObjectTable, nodeTable);
                case "fibre channel port":
                case "fibre channel unit":
                case "fibre channel sensor":
                case "fibre channel revision":
                case "ucs chassis":
                case "ucs psu":
                case "ucs manager":
                case "ucs fabric":
                case "ucs blade":
                case "ucs fan":
                    // For these hardware types, the node itself is reported as the net object:
                    // NetObjectID and NetObjectName repeat the node columns. The filter uses the
                    // type's IDField with a quoted id.
                    return string.Format("\r\nSELECT n.{0} AS NodeID, n.{1} AS NodeName, n.{0} AS NetObjectID, n.{1} AS NetObjectName \r\nFROM {2} AS o WITH(NOLOCK) \r\nINNER JOIN {3} AS n WITH(NOLOCK) on o.{0} = n.{0} \r\nWHERE o.{4} = '{{0}}'\r\n", nodeId, nodeName, netObjectTable, nodeTable, netObjectId);
                default:
                    // Assumes the object table has a column with the same name as the Node type's
                    // IDField. For a type with Table T and IDField X, the query reads "FROM T AS o
                    // ... WHERE o.X = '{0}'".
                    return string.Format("\r\nSELECT n.{0} AS NodeID, n.{1} AS NodeName, o.{2} AS NetObjectID, o.{3} AS NetObjectName \r\nFROM {4} AS o WITH(NOLOCK) \r\nINNER JOIN {5} AS n  WITH(NOLOCK)on o.{0} = n.{0} \r\nWHERE o.{2} = '{{0}}'\r\n", nodeId, nodeName, netObjectId, netObjectName, netObjectTable, nodeTable);
            }
        }

        /// <summary>
        /// Finds the prefix for a specific alert type
        /// </summary>
        /// <param name="alertType"></param>
        /// <returns>Alert object prefix</returns>
        public static string FindNetObjectPrefix(string alertType)
        {
            if (string.IsNullOrEmpty(alertType))
            {
                // A null or empty type returns null at once, before the type list is read.
                return null;
            }

            foreach (var module in _modules)
            {
                foreach (var querydef in module.AlertQueryDefinitions)
                {
                    // AlertTypes should be distinct
                    if (querydef.AlertType.Equals(alertType, StringComparison.OrdinalIgnoreCase) 
                        && !string.IsNullOrEmpty(querydef.AlertObjectPrefix))
                    {
                        return querydef.AlertObjectPrefix;
                    }
                }
            }

            // if no match found in modules use old prefix map
            if (_alerObjectPrefixes.ContainsKey(alertType))
            {
                // Only types missing from the built-in map reach the NetObjectTypes scan below.
                return _alerObjectPrefixes[alertType];
            }

            foreach (var netObjectType in NetObjectTypes.Items)
            {
                if (netObjectType.Name.Equals(alertType, StringComparison.OrdinalIgnoreCase))
                {
                    return netObjectType.Prefix;
                }
            }

            // Null means no source knows the type. GetParentNetObjectCondition then tests the id
            // against ":" alone.
            return null;
        }

        /// <summary>
        /// Returns the condition list of the first module definition whose AlertType matches. That
        /// list may be null, and a later module is never consulted once one matches.
        /// </summary>
        private static IReadOnlyList<UniteWithParrentObjectCondition> GetParentObjectConditions(string alertObjectType)
		{
			foreach (var module in _modules)
			{
				foreach (var querydef in module.AlertQueryDefinitions)
				{
					// AlertTypes should be distinct
					if (querydef.AlertType.Equals(alertObjectType, StringComparison.OrdinalIgnoreCase))
					{
                        return querydef.UniteWithParrentObjectConditions;
                    }
				}
			}

			return null;
		}

		/// <summary>
		/// Builds a SQL filter that ties a child alert type to a parent object id. For example, if
		/// a condition's ParentObject has prefix N and its Condition is "X = {0}", the id "N:42"
		/// yields " (X = 42) ". Missing data, an id without a colon, or no matching prefix all
		/// return null.
		/// </summary>
		public static string GetParentNetObjectCondition(string alertObjectType, string netObjectId)
		{
			if (string.IsNullOrEmpty(netObjectId))
			{
				return null;
			}

			// Null means no module defines parent conditions for this alert type. The built-in
			// maps are not consulted here.
			var parentConditions = GetParentObjectConditions(alertObjectType);
			if (parentConditions == null)
			{
				return null;
			}

			// Only the second segment is used, so "N:42:7" gives "42", and an id with no colon
			// returns null.
			var netObjectParts = netObjectId.Split(':');
			if (netObjectParts.Length < 2)
			{
				return null;
			}

			string netObjectIdPart = netObjectParts[1];
			// Doubling single quotes keeps the id inside a quoted SQL literal. With condition "X =
			// '{0}'", the id "N:4'2" becomes " (X = '4''2') ".
			string netObjectIdLiteral = netObjectIdPart.Replace("'", "''");

			foreach (var parentCondition in parentConditions)
			{
				// Conditions that lack a parent type or condition text are skipped, not treated as
				// a failure.
				if (!string.IsNullOrEmpty(parentCondition.ParentObject) && !string.IsNullOrEmpty(parentCondition.Condition))
				{
					var netObjectPrefix = FindNetObjectPrefix(parentCondition.ParentObject);
                    // Adding the colon to the prefix stops a short prefix from claiming a longer
                    // one. "NVS:5" does not start with "N:", so a condition for prefix N does not
                    // match it. Conditions are tried in list order, and the first match ends the
                    // loop.
                    if (netObjectId.StartsWith($"{netObjectPrefix}:", StringComparison.OrdinalIgnoreCase))
                    {
                        long numericId;
                        // When a placeholder sits outside quotes, the id goes into the SQL
                        // unquoted, so it must parse as an integer. "N:abc" returns null here,
                        // without trying any remaining conditions.
                        if (IsPlaceholderOutsideLiteral(parentCondition.Condition)
                            && !long.TryParse(netObjectIdPart, NumberStyles.Integer, CultureInfo.InvariantCulture, out numericId))
                        {
                            return null;
                        }

                        // The parentheses and surrounding spaces let the fragment be placed next
                        // to other predicates. string.Format fills every {0} in the condition, so
                        // any other brace in the text has to be escaped.
                        return $" ({string.Format(parentCondition.Condition, netObjectIdLiteral)}) ";
                    }
				}
			}

			// No condition matched the prefix of the given id.
			return null;
		}

		/// <summary>
		/// Reports whether any "{0}" in the condition is outside a single-quoted SQL literal. "ID =
		/// {0}" gives true, "Name = '{0}'" gives false, and "A = '{0}' OR B = {0}" gives true
		/// because of its second placeholder.
		/// </summary>
		private static bool IsPlaceholderOutsideLiteral(string condition)
		{
			int index = condition.IndexOf("{0}", StringComparison.Ordinal);
			while (index >= 0)
			{
				// An even number of quotes before the placeholder means every literal before it
				// has closed. A doubled '' inside a literal adds two, so the parity stays correct.
				if (condition.Take(index).Count(c => c == '\'') % 2 == 0)
				{
					return true;
				}
				// The search resumes just past the current "{0}", so every occurrence is checked
				// until one outside quotes is found.
				index = condition.IndexOf("{0}", index + 3, StringComparison.Ordinal);
			}

			// Also returned when the condition has no "{0}" at all, so no numeric check is
			// required for it.
			return false;
		}
    }
}
