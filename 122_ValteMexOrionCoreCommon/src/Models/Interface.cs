/*
 * Carries one network interface's identity (NodeID, InterfaceID), descriptive data, unmanage
 * window, status strings and traffic, error and discard figures. Each value sits in a private
 * field behind a plain get/set property with no validation. The fields carry DataMember names, so
 * the DataContractSerializer reads and writes them directly. The Serializable mark lets binary
 * serialization copy every field, customPollers included. A case-insensitive dictionary holds
 * extra named values, and an OnDeserialized callback rebuilds it after a read so key lookups stay
 * case-insensitive.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
	/// <summary>
	/// Renaming the contract, its namespace or any DataMember Name changes the wire format, so data
	/// written under the old names no longer maps onto these fields.
	/// </summary>
	[Serializable, DataContract(Name = "Interface", Namespace = "http://schemas.valtemex.com/2008/NPM")]
	public class Interface : IGetIdentifier<int>
	{
		/// <summary>
		/// Keys compare without regard to case under the invariant culture, so "Owner" and "OWNER"
		/// address one entry. The field initializer runs only on construction: a
		/// DataContractSerializer read skips it, so the field holds whatever the data supplies, or
		/// null when the element is absent.
		/// </summary>
		[DataMember(Name = "CustomProperties", Order = 1)]
        private Dictionary<string, object> customProperties = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Hands out the live dictionary rather than a copy, so callers add, change and remove
        /// entries in place. There is no setter, and it returns null if deserialization left the
        /// field null.
        /// </summary>
        public IDictionary<string, object> CustomProperties
        {
            get { return customProperties; }
        }

        /// <summary>
        /// Runs after deserialization. The DataContractSerializer builds the dictionary with the
        /// default, case-sensitive comparer, so without this rebuild a lookup of "owner" would miss
        /// a key stored as "Owner".
        /// </summary>
        [OnDeserialized]
        private void RestoreCustomPropertiesComparer(StreamingContext context)
        {
            // A null field is left as it is, so CustomProperties can return null after reading
            // data that lacked the element.
            if (customProperties != null)
            {
                // Binary deserialization fills the dictionary only in its own callback, which runs
                // after this one; run it first so there are entries to copy.
                customProperties.OnDeserialization(this);
                // Copying into a fresh dictionary is how the comparer gets replaced. If the data
                // holds two keys that differ only in case, such as "Site" and "SITE", the copy
                // constructor throws ArgumentException and the read fails.
                customProperties = new Dictionary<string, object>(customProperties, StringComparer.InvariantCultureIgnoreCase);
            }
        }

        /// <summary>
        /// Has no DataMember mark, so the DataContractSerializer neither writes nor reads it, and
        /// it stays null after such a read. Only binary serialization carries it.
        /// </summary>
        private ValteMex.NPM.Common.Models.CustomPollers customPollers;
        public ValteMex.NPM.Common.Models.CustomPollers CustomPollers
        {
            get { return this.customPollers; }
            set { this.customPollers = value; }
        }
				
		/// <summary>
		/// Every member shares Order 1, so the DataContractSerializer orders elements by their Name
		/// values, not by declaration order. Moving a field within the class does not change the
		/// XML.
		/// </summary>
		[DataMember(Name = "NodeID", Order = 1)]
		private Int32 nodeID;

		/// <summary>
		/// The interface's own key; the ID property returns this same value.
		/// </summary>
		[DataMember(Name = "InterfaceID", Order = 1)]
		private Int32 interfaceID;

		[DataMember(Name = "ObjectSubType", Order = 1)]
		private string objectSubType;

		[DataMember(Name = "InterfaceName", Order = 1)]
		private string interfaceName;

		[DataMember(Name = "InterfaceIndex", Order = 1)]
		private Int32 interfaceIndex;

		/// <summary>
		/// InterfaceType and InterfaceSubType are raw integers. Their name and description travel
		/// separately as strings in interfaceTypeName and interfaceTypeDescription, and nothing
		/// here keeps the numbers and strings in step.
		/// </summary>
		[DataMember(Name = "InterfaceType", Order = 1)]
		private Int32 interfaceType;

		[DataMember(Name = "InterfaceSubType", Order = 1)]
		private Int32 interfaceSubType;

		[DataMember(Name = "InterfaceTypeName", Order = 1)]
		private string interfaceTypeName;

		[DataMember(Name = "InterfaceTypeDescription", Order = 1)]
		private string interfaceTypeDescription;

		/// <summary>
		/// Stored as a Double, unlike the Single rate fields further down, so large speed values
		/// keep more significant digits.
		/// </summary>
		[DataMember(Name = "InterfaceSpeed", Order = 1)]
		private Double interfaceSpeed;

		[DataMember(Name = "InterfaceMTU", Order = 1)]
		private Int32 interfaceMTU;

		/// <summary>
		/// A DateTime field that neither a caller nor the data sets holds DateTime.MinValue, here
		/// and in every other DateTime field.
		/// </summary>
		[DataMember(Name = "InterfaceLastChange", Order = 1)]
		private DateTime interfaceLastChange;

		[DataMember(Name = "PhysicalAddress", Order = 1)]
		private string physicalAddress;

		/// <summary>
		/// The flag and its From/Until window are three independent fields. Nothing here checks
		/// that From precedes Until or ties the dates to the flag.
		/// </summary>
		[DataMember(Name = "UnManaged", Order = 1)]
		private bool unManaged;

		[DataMember(Name = "UnManageFrom", Order = 1)]
		private DateTime unManageFrom;

		[DataMember(Name = "UnManageUntil", Order = 1)]
		private DateTime unManageUntil;

		/// <summary>
		/// Int16 codes, range -32768 to 32767. Their display forms live apart in the AdminStatusLED
		/// and OperStatusLED strings.
		/// </summary>
		[DataMember(Name = "AdminStatus", Order = 1)]
		private Int16 adminStatus;

		[DataMember(Name = "OperStatus", Order = 1)]
		private Int16 operStatus;

		[DataMember(Name = "InBandwidth", Order = 1)]
		private Double inBandwidth;

		[DataMember(Name = "OutBandwidth", Order = 1)]
		private Double outBandwidth;

		[DataMember(Name = "Caption", Order = 1)]
		private string caption;

		[DataMember(Name = "PollInterval", Order = 1)]
		private Int32 pollInterval;

		[DataMember(Name = "RediscoveryInterval", Order = 1)]
		private Int32 rediscoveryInterval;

		[DataMember(Name = "FullName", Order = 1)]
		private string fullName;

		/// <summary>
		/// Status and the three LED fields are free strings, and nothing here derives them from the
		/// numeric statuses. A caller who changes AdminStatus must also set AdminStatusLED if the
		/// two are to agree.
		/// </summary>
		[DataMember(Name = "Status", Order = 1)]
		private string status;

		[DataMember(Name = "StatusLED", Order = 1)]
		private string statusLED;

		[DataMember(Name = "AdminStatusLED", Order = 1)]
		private string adminStatusLED;

		[DataMember(Name = "OperStatusLED", Order = 1)]
		private string operStatusLED;

		[DataMember(Name = "InterfaceIcon", Order = 1)]
		private string interfaceIcon;

		/// <summary>
		/// Rates, utilization and counts from here on are Single, with about seven significant
		/// digits. For example, a value of 123456789 is stored and returned as 123456792.
		/// </summary>
		[DataMember(Name = "OutBps", Order = 1)]
		private Single outBps;

		[DataMember(Name = "InBps", Order = 1)]
		private Single inBps;

		[DataMember(Name = "OutPercentUtil", Order = 1)]
		private Single outPercentUtil;

		[DataMember(Name = "InPercentUtil", Order = 1)]
		private Single inPercentUtil;

		[DataMember(Name = "OutPps", Order = 1)]
		private Single outPps;

		[DataMember(Name = "InPps", Order = 1)]
		private Single inPps;

		/// <summary>
		/// Int16 sizes, so values above 32767 cannot be held.
		/// </summary>
		[DataMember(Name = "InPktSize", Order = 1)]
		private Int16 inPktSize;

		[DataMember(Name = "OutPktSize", Order = 1)]
		private Int16 outPktSize;

		[DataMember(Name = "OutUcastPps", Order = 1)]
		private Single outUcastPps;

		[DataMember(Name = "OutMcastPps", Order = 1)]
		private Single outMcastPps;

		[DataMember(Name = "InUcastPps", Order = 1)]
		private Single inUcastPps;

		[DataMember(Name = "InMcastPps", Order = 1)]
		private Single inMcastPps;

		/// <summary>
		/// Hourly and daily totals are separate fields. Nothing here adds the hour into the day or
		/// resets either one.
		/// </summary>
		[DataMember(Name = "InDiscardsThisHour", Order = 1)]
		private Single inDiscardsThisHour;

		[DataMember(Name = "InDiscardsToday", Order = 1)]
		private Single inDiscardsToday;

		[DataMember(Name = "InErrorsThisHour", Order = 1)]
		private Single inErrorsThisHour;

		[DataMember(Name = "InErrorsToday", Order = 1)]
		private Single inErrorsToday;

		[DataMember(Name = "OutDiscardsThisHour", Order = 1)]
		private Single outDiscardsThisHour;

		[DataMember(Name = "OutDiscardsToday", Order = 1)]
		private Single outDiscardsToday;

		[DataMember(Name = "OutErrorsThisHour", Order = 1)]
		private Single outErrorsThisHour;

		[DataMember(Name = "OutErrorsToday", Order = 1)]
		private Single outErrorsToday;

		/// <summary>
		/// Each daily maximum has its own DateTime partner in the next field. Setting one leaves
		/// the other unchanged.
		/// </summary>
		[DataMember(Name = "MaxInBpsToday", Order = 1)]
		private Single maxInBpsToday;

		[DataMember(Name = "MaxInBpsTime", Order = 1)]
		private DateTime maxInBpsTime;

		[DataMember(Name = "MaxOutBpsToday", Order = 1)]
		private Single maxOutBpsToday;

		[DataMember(Name = "MaxOutBpsTime", Order = 1)]
		private DateTime maxOutBpsTime;

		/// <summary>
		/// Scheduling times are stored as given; changing PollInterval or RediscoveryInterval does
		/// not move them.
		/// </summary>
		[DataMember(Name = "NextRediscovery", Order = 1)]
		private DateTime nextRediscovery;

		[DataMember(Name = "NextPoll", Order = 1)]
		private DateTime nextPoll;

		/// <summary>
		/// Kept as a string rather than a number or flag, so any test against it is a text
		/// comparison.
		/// </summary>
		[DataMember(Name = "Counter64", Order = 1)]
		private string counter64;

		[DataMember(Name = "StatCollection", Order = 1)]
		private Int16 statCollection;

		[DataMember(Name = "LastSync", Order = 1)]
		private DateTime lastSync;

		[DataMember(Name = "InterfaceAlias", Order = 1)]
		private string interfaceAlias;

		[DataMember(Name = "IfName", Order = 1)]
		private string ifName;

		[DataMember(Name = "Severity", Order = 1)]
		private int severity;

		[DataMember(Name = "CustomBandwidth", Order = 1)]
		private bool customBandwidth;

		[DataMember(Name = "UnPluggable", Order = 1)]
		private bool unPluggable;

		[DataMember(Name = "CollectAvailability", Order = 1)]
		private bool collectAvailability;

		/// <summary>
		/// A raw int with no enum attached; any value is accepted.
		/// </summary>
		[DataMember(Name = "DuplexMode", Order = 1)]
		private int duplexMode;

		/// <summary>
		/// Collision and CRC/alignment figures follow the same split as the other counters: an
		/// hourly and a daily Single, each set independently.
		/// </summary>
		[DataMember(Name = "LateCollisionsThisHour", Order = 1)]
		private Single lateCollisionsThisHour;

		[DataMember(Name = "CRCAlignErrorsThisHour", Order = 1)]
		private Single cRCAlignErrorsThisHour;

		[DataMember(Name = "LateCollisionsToday", Order = 1)]
		private Single lateCollisionsToday;

		[DataMember(Name = "CRCAlignErrorsToday", Order = 1)]
		private Single cRCAlignErrorsToday;

		#region Properties

		/// <summary>
		/// Each NetworkObjectDisplay Caption is independent of the DataMember Name on its field,
		/// for example "Interface Index" versus InterfaceIndex. Changing one does not change the
		/// other.
		/// </summary>
		[NetworkObjectDisplay(Caption = "ObjectSubType")]
		public string ObjectSubType
		{
			get { return objectSubType; }
			set { objectSubType = value; }
		}

		[NetworkObjectDisplay(Caption = "InterfaceName")]
		public string InterfaceName
		{
			get { return interfaceName; }
			set { interfaceName = value; }
		}

		[NetworkObjectDisplay(Caption = "Interface Index")]
		public Int32 InterfaceIndex
		{
			get { return interfaceIndex; }
			set { interfaceIndex = value; }
		}

		[NetworkObjectDisplay(Caption = "Interface Type")]
		public Int32 InterfaceType
		{
			get { return interfaceType; }
			set { interfaceType = value; }
		}

		[NetworkObjectDisplay(Caption = "Interface SubType")]
		public Int32 InterfaceSubType
		{
			get { return interfaceSubType; }
			set { interfaceSubType = value; }
		}

		[NetworkObjectDisplay(Caption = "Interface Type Name")]
		public string InterfaceTypeName
		{
			get { return interfaceTypeName; }
			set { interfaceTypeName = value; }
		}

		[NetworkObjectDisplay(Caption = "Interface Type Description")]
		public string InterfaceTypeDescription
		{
			get { return interfaceTypeDescription; }
			set { interfaceTypeDescription = value; }
		}

		[NetworkObjectDisplay(Caption = "Interface Speed")]
		public Double InterfaceSpeed
		{
			get { return interfaceSpeed; }
			set { interfaceSpeed = value; }
		}

		[NetworkObjectDisplay(Caption = "Interface MTU")]
		public Int32 InterfaceMTU
		{
			get { return interfaceMTU; }
			set { interfaceMTU = value; }
		}

		[NetworkObjectDisplay(Caption = "Interface Last Change")]
		public DateTime InterfaceLastChange
		{
			get { return interfaceLastChange; }
			set { interfaceLastChange = value; }
		}

		[NetworkObjectDisplay(Caption = "Physical Address")]
		public string PhysicalAddress
		{
			get { return physicalAddress; }
			set { physicalAddress = value; }
		}

		[NetworkObjectDisplay(Caption = "UnManaged")]
		public bool UnManaged
		{
			get { return unManaged; }
			set { unManaged = value; }
		}

		[NetworkObjectDisplay(Caption = "UnManage From")]
		public DateTime UnManageFrom
		{
			get { return unManageFrom; }
			set { unManageFrom = value; }
		}

		[NetworkObjectDisplay(Caption = "UnManage Until")]
		public DateTime UnManageUntil
		{
			get { return unManageUntil; }
			set { unManageUntil = value; }
		}

		[NetworkObjectDisplay(Caption = "Admin Status")]
		public Int16 AdminStatus
		{
			get { return adminStatus; }
			set { adminStatus = value; }
		}

		[NetworkObjectDisplay(Caption = "Oper Status")]
		public Int16 OperStatus
		{
			get { return operStatus; }
			set { operStatus = value; }
		}

		[NetworkObjectDisplay(Caption = "In Bandwidth")]
		public Double InBandwidth
		{
			get { return inBandwidth; }
			set { inBandwidth = value; }
		}

		[NetworkObjectDisplay(Caption = "Out Bandwidth")]
		public Double OutBandwidth
		{
			get { return outBandwidth; }
			set { outBandwidth = value; }
		}

		[NetworkObjectDisplay(Caption = "Caption")]
		public string Caption
		{
			get { return caption; }
			set { caption = value; }
		}

		[NetworkObjectDisplay(Caption = "Poll Interval")]
		public Int32 PollInterval
		{
			get { return pollInterval; }
			set { pollInterval = value; }
		}

		[NetworkObjectDisplay(Caption = "Rediscovery Interval")]
		public Int32 RediscoveryInterval
		{
			get { return rediscoveryInterval; }
			set { rediscoveryInterval = value; }
		}

		[NetworkObjectDisplay(Caption = "Full Name")]
		public string FullName
		{
			get { return fullName; }
			set { fullName = value; }
		}

		[NetworkObjectDisplay(Caption = "Status")]
		public string Status
		{
			get { return status; }
			set { status = value; }
		}

		[NetworkObjectDisplay(Caption = "Status LED")]
		public string StatusLED
		{
			get { return statusLED; }
			set { statusLED = value; }
		}

		[NetworkObjectDisplay(Caption = "Admin Status LED")]
		public string AdminStatusLED
		{
			get { return adminStatusLED; }
			set { adminStatusLED = value; }
		}

		[NetworkObjectDisplay(Caption = "Oper Status LED")]
		public string OperStatusLED
		{
			get { return operStatusLED; }
			set { operStatusLED = value; }
		}

		/// <summary>
		/// Within this region it is the only property before InterfaceID, NodeID and ID that
		/// carries no NetworkObjectDisplay attribute.
		/// </summary>
		public string InterfaceIcon
		{
			get { return interfaceIcon; }
			set { interfaceIcon = value; }
		}

		[NetworkObjectDisplay(Caption = "Out Bps")]
		public Single OutBps
		{
			get { return outBps; }
			set { outBps = value; }
		}

		[NetworkObjectDisplay(Caption = "In Bps")]
		public Single InBps
		{
			get { return inBps; }
			set { inBps = value; }
		}

		[NetworkObjectDisplay(Caption = "Out PercentUtil")]
		public Single OutPercentUtil
		{
			get { return outPercentUtil; }
			set { outPercentUtil = value; }
		}

		[NetworkObjectDisplay(Caption = "In PercentUtil")]
		public Single InPercentUtil
		{
			get { return inPercentUtil; }
			set { inPercentUtil = value; }
		}

		[NetworkObjectDisplay(Caption = "Out Pps")]
		public Single OutPps
		{
			get { return outPps; }
			set { outPps = value; }
		}

		[NetworkObjectDisplay(Caption = "In Pps")]
		public Single InPps
		{
			get { return inPps; }
			set { inPps = value; }
		}

		[NetworkObjectDisplay(Caption = "In PktSize")]
		public Int16 InPktSize
		{
			get { return inPktSize; }
			set { inPktSize = value; }
		}

		[NetworkObjectDisplay(Caption = "Out PktSize")]
		public Int16 OutPktSize
		{
			get { return outPktSize; }
			set { outPktSize = value; }
		}

		[NetworkObjectDisplay(Caption = "Out UcastPps")]
		public Single OutUcastPps
		{
			get { return outUcastPps; }
			set { outUcastPps = value; }
		}

		[NetworkObjectDisplay(Caption = "Out McastPps")]
		public Single OutMcastPps
		{
			get { return outMcastPps; }
			set { outMcastPps = value; }
		}

		[NetworkObjectDisplay(Caption = "In UcastPps")]
		public Single InUcastPps
		{
			get { return inUcastPps; }
			set { inUcastPps = value; }
		}

		[NetworkObjectDisplay(Caption = "In McastPps")]
		public Single InMcastPps
		{
			get { return inMcastPps; }
			set { inMcastPps = value; }
		}

		[NetworkObjectDisplay(Caption = "In Discards This Hour")]
		public Single InDiscardsThisHour
		{
			get { return inDiscardsThisHour; }
			set { inDiscardsThisHour = value; }
		}

		[NetworkObjectDisplay(Caption = "In Discards Today")]
		public Single InDiscardsToday
		{
			get { return inDiscardsToday; }
			set { inDiscardsToday = value; }
		}

		[NetworkObjectDisplay(Caption = "In Errors This Hour")]
		public Single InErrorsThisHour
		{
			get { return inErrorsThisHour; }
			set { inErrorsThisHour = value; }
		}

		[NetworkObjectDisplay(Caption = "In Errors Today")]
		public Single InErrorsToday
		{
			get { return inErrorsToday; }
			set { inErrorsToday = value; }
		}

		[NetworkObjectDisplay(Caption = "Out Discards This Hour")]
		public Single OutDiscardsThisHour
		{
			get { return outDiscardsThisHour; }
			set { outDiscardsThisHour = value; }
		}

		[NetworkObjectDisplay(Caption = "Out Discards Today")]
		public Single OutDiscardsToday
		{
			get { return outDiscardsToday; }
			set { outDiscardsToday = value; }
		}

		[NetworkObjectDisplay(Caption = "Out Errors This Hour")]
		public Single OutErrorsThisHour
		{
			get { return outErrorsThisHour; }
			set { outErrorsThisHour = value; }
		}

		[NetworkObjectDisplay(Caption = "Out Errors Today")]
		public Single OutErrorsToday
		{
			get { return outErrorsToday; }
			set { outErrorsToday = value; }
		}

		[NetworkObjectDisplay(Caption = "Max InBps Today")]
		public Single MaxInBpsToday
		{
			get { return maxInBpsToday; }
			set { maxInBpsToday = value; }
		}

		[NetworkObjectDisplay(Caption = "Max InBps Time")]
		public DateTime MaxInBpsTime
		{
			get { return maxInBpsTime; }
			set { maxInBpsTime = value; }
		}

		[NetworkObjectDisplay(Caption = "Max OutBps Today")]
		public Single MaxOutBpsToday
		{
			get { return maxOutBpsToday; }
			set { maxOutBpsToday = value; }
		}

		[NetworkObjectDisplay(Caption = "Max OutBps Time")]
		public DateTime MaxOutBpsTime
		{
			get { return maxOutBpsTime; }
			set { maxOutBpsTime = value; }
		}

		[NetworkObjectDisplay(Caption = "Next Rediscovery")]
		public DateTime NextRediscovery
		{
			get { return nextRediscovery; }
			set { nextRediscovery = value; }
		}

		[NetworkObjectDisplay(Caption = "Next Poll")]
		public DateTime NextPoll
		{
			get { return nextPoll; }
			set { nextPoll = value; }
		}

		[NetworkObjectDisplay(Caption = "Counter64")]
		public string Counter64
		{
			get { return counter64; }
			set { counter64 = value; }
		}

		[NetworkObjectDisplay(Caption = "Stat Collection")]
		public Int16 StatCollection
		{
			get { return statCollection; }
			set { statCollection = value; }
		}

		[NetworkObjectDisplay(Caption = "Last Sync")]
		public DateTime LastSync
		{
			get { return lastSync; }
			set { lastSync = value; }
		}

		[NetworkObjectDisplay(Caption = "Interface Alias")]
		public string InterfaceAlias
		{
			get { return interfaceAlias; }
			set { interfaceAlias = value; }
		}

		[NetworkObjectDisplay(Caption = "IfName")]
		public string IfName
		{
			get { return ifName; }
			set { ifName = value; }
		}

		[NetworkObjectDisplay(Caption = "Severity")]
		public int Severity
		{
			get { return severity; }
			set { severity = value; }
		}

		[NetworkObjectDisplay(Caption = "Custom Bandwidth")]
		public bool CustomBandwidth
		{
			get { return customBandwidth; }
			set { customBandwidth = value; }
		}

		[NetworkObjectDisplay(Caption = "UnPluggable")]
		public bool UnPluggable
		{
			get { return unPluggable; }
			set { unPluggable = value; }
		}

		[NetworkObjectDisplay(Caption = "CollectAvailability")]
		public bool CollectAvailability
		{
			get { return collectAvailability; }
			set { collectAvailability = value; }
		}

		[NetworkObjectDisplay(Caption = "DuplexMode")]
		public int DuplexMode
		{
			get { return duplexMode; }
			set { duplexMode = value; }
		}

		[NetworkObjectDisplay(Caption = "LateCollisionsThisHour")]
		public Single LateCollisionsThisHour
		{
			get { return lateCollisionsThisHour; }
			set { lateCollisionsThisHour = value; }
		}

		[NetworkObjectDisplay(Caption = "CRCAlignErrorsThisHour")]
		public Single CRCAlignErrorsThisHour
		{
			get { return cRCAlignErrorsThisHour; }
			set { cRCAlignErrorsThisHour = value; }
		}

		[NetworkObjectDisplay(Caption = "LateCollisionsToday")]
		public Single LateCollisionsToday
		{
			get { return lateCollisionsToday; }
			set { lateCollisionsToday = value; }
		}

		[NetworkObjectDisplay(Caption = "CRCAlignErrorsToday")]
		public Single CRCAlignErrorsToday
		{
			get { return cRCAlignErrorsToday; }
			set { cRCAlignErrorsToday = value; }
		}

        public Int32 InterfaceID
        {
            get { return interfaceID; }
            set { interfaceID = value; }
        }

        /// <summary>
        /// Interfaces.FindByNodeID selects entries by comparing against this value.
        /// </summary>
        public Int32 NodeID
        {
            get { return nodeID; }
            set { nodeID = value; }
        }

        /// <summary>
        /// Read-only view of interfaceID that satisfies IGetIdentifier&lt;int&gt;. Setting
        /// InterfaceID changes what ID returns.
        /// </summary>
        public int ID
        {
            get { return this.interfaceID; }
        }

		#endregion
		}
}
