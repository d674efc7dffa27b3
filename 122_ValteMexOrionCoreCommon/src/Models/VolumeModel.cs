using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.Collections.Specialized;

using ValteMex.NPM.Common.Models;
using ValteMex.Orion.Core.Models.Enums;
using ValteMex.Common.Snmp;

namespace ValteMex.Orion.Core.Common.Models
{
	/// <summary>
	/// Volume object.
	/// </summary>
	[Serializable]
	[DataContract(Name = "Volume", Namespace = "http://schemas.valtemex.com/2008/Core")]
	public class Volume : IGetIdentifier<int>
	{
        /// <summary>
        /// Keys compare case-insensitively in the invariant culture, so "Owner" and "OWNER" name
        /// the same custom property. Deserialization skips field initializers, so the comparer is
        /// set again once a volume has been read.
        /// </summary>
        [DataMember(Name = "CustomProperties", Order = 1)]
        private Dictionary<string, object> customProperties = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Returns the live dictionary, not a copy, so adding or removing entries here changes the
        /// volume itself. There is no setter; only deserialization replaces the instance.
        /// </summary>
        public IDictionary<string, object> CustomProperties
        {
            get { return customProperties; }
        }

        [OnDeserialized]
        private void RestoreCustomPropertiesComparer(StreamingContext context)
        {
            if (customProperties != null)
            {
                // Binary deserialization fills the dictionary only in its own callback, which runs
                // after this one; run it first so there are entries to copy.
                customProperties.OnDeserialization(this);
                customProperties = new Dictionary<string, object>(customProperties, StringComparer.InvariantCultureIgnoreCase);
            }
        }

        /// <summary>
        /// This field is not a data member, so the data contract never carries it. On a volume
        /// received through DataContractSerializer it stays null until CustomPollers is assigned.
        /// </summary>
        private CustomPollers customPollers;
        
        /// <summary>
        /// Node ID from Nodes table
        /// </summary>
        [DataMember(Name = "NodeID", Order = 1)]
        private Int32 nodeID;
        /// <summary>
        /// VolumeID
        /// </summary>
        [DataMember(Name = "VolumeID", Order = 1)]
        private Int32 volumeID;
        /// <summary>
        /// LastSync
        /// </summary>
        [DataMember(Name = "LastSync", Order = 1)]
        private DateTime lastSync;
        /// <summary>
        /// Unmanaged
        /// </summary>
        [DataMember(Name = "UnManaged", Order = 1)]
        private Boolean unmanaged;
        /// <summary>
        /// UnmanageFrom
        /// </summary>
        [DataMember(Name = "UnManageFrom", Order = 1)]
        private DateTime unmanageFrom;
        /// <summary>
        /// UnmanageUntil
        /// </summary>
        [DataMember(Name = "UnManageUntil", Order = 1)]
        private DateTime unmanageUntil;
        /// <summary>
        /// VolumeIndex
        /// </summary>
        [DataMember(Name = "VolumeIndex", Order = 1)]
        private Int32 volumeIndex;
        /// <summary>
        /// Caption
        /// </summary>
        [DataMember(Name = "Caption", Order = 1)]
        private String caption;
        /// <summary>
        /// PollInterval
        /// </summary>
        [DataMember(Name = "PollInterval", Order = 1)]
        private Int32 pollInterval;
        /// <summary>
        /// StatCollection
        /// </summary>
        [DataMember(Name = "StatCollection", Order = 1)]
        private Int32 statCollection;
        /// <summary>
        /// RediscoveryInterval
        /// </summary>
        [DataMember(Name = "RediscoveryInterval", Order = 1)]
        private Int32 rediscoveryInterval;
        /// <summary>
        /// VolumeDescription
        /// </summary>
        [DataMember(Name = "VolumeDescription", Order = 1)]
        private String volumeDescription;
		/// <summary>
		/// VolumeType
		/// </summary>
		[DataMember(Name = "VolumeType", Order = 1)]
		private String volumeType;
        /// <summary>
        /// VolumeTypeIcon
        /// </summary>
        [DataMember(Name = "VolumeTypeIcon", Order = 1)]
        private String volumeTypeIcon;
        /// <summary>
        /// VolumePercentUsed
        /// </summary>
        [DataMember(Name = "VolumePercentUsed", Order = 1)]
        private Decimal volumePercentUsed;
        /// <summary>
        /// VolumeSpaceUsed
        /// </summary>
        [DataMember(Name = "VolumeSpaceUsed", Order = 1)]
        private double volumeSpaceUsed;
        /// <summary>
        /// VolumeSpaceAvailable
        /// </summary>
        [DataMember(Name = "VolueSpaceAvailable", Order = 1)]
        private double volumeSpaceAvailable;
        /// <summary>
        /// VolumeSize
        /// </summary>
        [DataMember(Name = "VolumeSize", Order = 1)]
        private double volumeSize;
        /// <summary>
        /// Status
        /// </summary>
        [DataMember(Name = "Status", Order = 1)]
        private Int32 status;
        /// <summary>
        /// StatusLED
        /// </summary>
        [DataMember(Name = "StatusLED", Order = 1)]
        private String statusLED;
        /// <summary>
        /// VolumeResponding
        /// </summary>
        [DataMember(Name = "VolumeResponding", Order = 1)]
        private Boolean volumeResponding;
        /// <summary>
        /// VolumeAllocationFailuresThisHour
        /// </summary>
        [DataMember(Name = "VolumeAllocationFailuresThisHour", Order = 1)]
        private Int32 volumeAllocationFailuresThisHour;
        /// <summary>
        /// VolumeAllocationFailuresToday
        /// </summary>
        [DataMember(Name = "VolumeAllocationFailuresToday", Order = 1)]
        private Int32 volumeAllocationFailuresToday;
        /// <summary>
        /// NextPoll
        /// </summary>
        [DataMember(Name = "NextPoll", Order = 1)]
        private DateTime nextPoll;
        /// <summary>
        /// NextRediscovery
        /// </summary>
        [DataMember(Name = "NextRediscovery", Order = 1)]
        private DateTime nextRediscovery;
        /// <summary>
        /// Full Name
        /// </summary>
        [DataMember(Name = "FullName", Order = 1)]
        private string fullName;
        /// <summary>
        /// Disk Queue Length
        /// </summary>
        [DataMember(Name = "DiskQueueLength", Order = 1)]
        private double? diskQueueLength;

        /// <summary>
        /// Disk IO (IOPs)
        /// </summary>
        [DataMember(Name = "DiskTransfer", Order = 1)]
        private double? diskTransfer;

        /// <summary>
        /// Disk Reads
        /// </summary>
        [DataMember(Name = "DiskReads", Order = 1)]
        private double? diskReads;
        /// <summary>
        /// Disk Writes
        /// </summary>
        [DataMember(Name = "DiskWrites", Order = 1)]
        private double? diskWrites;

        /// <summary>
        /// Info for "VolumeType" index
        /// </summary>
        [DataMember(Name = "VolumeTypeID")]
        private VolumeType volumeTypeID;

        /// <summary>
        /// Info for "DeviceId" index
        /// </summary>
        [DataMember(Name = "DeviceId")]
        private string deviceId;

        /// <summary>
        /// Info for "DiskSerialNumber" index
        /// </summary>
        [DataMember(Name = "DiskSerialNumber")]
        private string diskSerialNumber;

        /// <summary>
        /// Info for "InterfaceType" index
        /// </summary>
        [DataMember(Name = "InterfaceType")]
        private string interfaceType;

        /// <summary>
        /// Info for "SCSITargetId" index
        /// </summary>
        [DataMember(Name = "SCSITargetId")]
        private int? scsiTargetId;

        /// <summary>
        /// Info for "SCSIPortId" index
        /// </summary>
        [DataMember(Name = "SCSIPortId")]
        private int? scsiPortId;

        /// <summary>
        /// Info for "SCSILunId" index
        /// </summary>
        [DataMember(Name = "SCSILunId")]
        private int? scsiLunId;

        /// <summary>
        /// Info for "SCSIControllerId" index
        /// </summary>
        [DataMember(Name = "SCSIControllerId")]
        private string scsiControllerId;

        /// <summary>
        /// Info for "SCSIPortOffset" index
        /// </summary>
        [DataMember(Name = "SCSIPortOffset")]
        private int? scsiPortOffset;

        /// <summary>
        /// Total Disk IOPS
        /// </summary>
        [DataMember(Name = "TotalDiskIOPS", Order = 1)]
        private double? totalDiskIOPS;

		/// <summary>
		/// Volume ID.
		/// </summary>
        public int VolumeId
		{
			get
			{
				return volumeID;
			}
			set
			{
				volumeID = value;
			}
		}


        /// <summary>
        /// Gets custom properties comming from custom pollers.
        /// </summary>
        public CustomPollers CustomPollers
        {
            get
            {
                return customPollers;
            }
            set
            {
                customPollers = value;
            }
        }


		/// <summary>
		/// NodeID from Nodes table
		/// </summary>
		public Int32 NodeID
		{
			// FindByNodeID matches on this value when it runs. Changing it on a volume already in
			// a collection moves that volume to the new node in later searches.
			get
			{
				return nodeID;
			}
			set
			{
				nodeID = value;
			}
		}
		/// <summary>
		/// VolumeIndex
		/// </summary>
		public Int32 VolumeIndex
		{
			get
			{
				return volumeIndex;
			}
			set
			{
				volumeIndex = value;
			}
		}
		/// <summary>
		/// Caption
		/// </summary>
		public String Caption
		{
			get
			{
				return caption;
			}
			set
			{
				caption = value;
			}
		}
		/// <summary>
		/// PollInterval
		/// </summary>
		public Int32 PollInterval
		{
			get
			{
				return pollInterval;
			}
			set
			{
				pollInterval = value;
			}
		}
		/// <summary>
		/// StatCollection
		/// </summary>
		public Int32 StatCollection
		{
			get
			{
				return statCollection;
			}
			set
			{
				statCollection = value;
			}
		}
		/// <summary>
		/// RediscoveryInterval
		/// </summary>
		public Int32 RediscoveryInterval
		{
			get
			{
				return rediscoveryInterval;
			}
			set
			{
				rediscoveryInterval = value;
			}
		}
		/// <summary>
		/// VolumeDescription
		/// </summary>
		public String VolumeDescription
		{
			get
			{
				return volumeDescription;
			}
			set
			{
				volumeDescription = value;
			}
		}
		/// <summary>
		/// VolumeType
		/// </summary>
		public String VolumeType
		{
			get
			{
				return volumeType;
			}
			set
			{
				volumeType = value;
			}
		}
		/// <summary>
		/// VolumeTypeIcon
		/// </summary>
		public String VolumeTypeIcon
		{
			get
			{
				return volumeTypeIcon;
			}
			set
			{
				volumeTypeIcon = value;
			}
		}
		/// <summary>
		/// VolumePercentUsed
		/// </summary>
		public Decimal VolumePercentUsed
		{
			// This is stored as decimal while the space figures are double. Nothing here derives
			// it from VolumeSpaceUsed and VolumeSize, so it stays as set even when those change.
			get
			{
				return volumePercentUsed;
			}
			set
			{
				volumePercentUsed = value;
			}
		}
		/// <summary>
		/// VolumeSpaceUsed
		/// </summary>
		public double VolumeSpaceUsed
		{
			get
			{
				return volumeSpaceUsed;
			}
			set
			{
				volumeSpaceUsed = value;
			}
		}
		/// <summary>
		/// VolumeSpaceAvailable
		/// </summary>
		public double VolumeSpaceAvailable
		{
			// The backing field goes on the wire as "VolueSpaceAvailable", not under the property
			// name. Peers match that exact spelling, so it cannot be renamed on one side only.
			get
			{
				return volumeSpaceAvailable;
			}
			set
			{
				volumeSpaceAvailable = value;
			}
		}
		/// <summary>
		/// VolumeSize
		/// </summary>
		public double VolumeSize
		{
			get
			{
				return volumeSize;
			}
			set
			{
				volumeSize = value;
			}
		}
		/// <summary>
		/// VolumeResponding
		/// </summary>
		public Boolean VolumeResponding
		{
			get
			{
				return volumeResponding;
			}
			set
			{
				volumeResponding = value;
			}
		}
		/// <summary>
		/// Status
		/// </summary>
		public Int32 Status
		{
			get
			{
				return status;
			}
			set
			{
				status = value;
			}
		}
		/// <summary>
		/// StatusLED
		/// </summary>
		public String StatusLED
		{
			get
			{
				return statusLED;
			}
			set
			{
				statusLED = value;
			}
		}
		/// <summary>
		/// VolumeAllocationFailuresThisHour
		/// </summary>
		public Int32 VolumeAllocationFailuresThisHour
		{
			get
			{
				return volumeAllocationFailuresThisHour;
			}
			set
			{
				volumeAllocationFailuresThisHour = value;
			}
		}
		/// <summary>
		/// VolumeAllocationFailuresToday
		/// </summary>
		public Int32 VolumeAllocationFailuresToday
		{
			get
			{
				return volumeAllocationFailuresToday;
			}
			set
			{
				volumeAllocationFailuresToday = value;
			}
		}
		/// <summary>
		/// NextPoll
		/// </summary>
		public DateTime NextPoll
		{
			get
			{
				return nextPoll;
			}
			set
			{
				nextPoll = value;
			}
		}
		/// <summary>
		/// NextRediscovery
		/// </summary>
		public DateTime NextRediscovery
		{
			get
			{
				return nextRediscovery;
			}
			set
			{
				nextRediscovery = value;
			}
		}
		/// <summary>
		/// Full Name.
		/// </summary>
		public string FullName
		{
			get
			{
				return fullName;
			}
			set
			{
				fullName = value;
			}
		}

        /// <summary>
        /// LastSync
        /// </summary>
        public DateTime LastSync
        {
            get
            {
                return lastSync;
            }
            set
            {
                lastSync = value;
            }
        }

        /// <summary>
        /// Unmanaged
        /// </summary>
        public Boolean UnManaged
        {
            // The flag, UnManageFrom and UnManageUntil are set independently; nothing here keeps
            // them consistent with each other.
            get
            {
                return unmanaged;
            }
            set
            {
                unmanaged = value;
            }
        }

        /// <summary>
        /// UnmanageFrom
        /// </summary>
        public DateTime UnManageFrom
        {
            // These dates are not nullable, so an unset value is DateTime.MinValue, not null. Test
            // for that value rather than for a missing one.
            get
            {
                return unmanageFrom;
            }
            set
            {
                unmanageFrom = value;
            }
        }

        /// <summary>
        /// UnmanageUntil
        /// </summary>
        public DateTime UnManageUntil
        {
            get
            {
                return unmanageUntil;
            }
            set
            {
                unmanageUntil = value;
            }
        }

        /// <summary>
        /// Disk Queue Length.
        /// </summary>
        public double? DiskQueueLength
        {
            // The disk figures are nullable, and null means no value was supplied. That is
            // distinct from a measured 0.
            get
            {
                return diskQueueLength;
            }
            set
            {
                diskQueueLength = value;
            }
        }

        /// <summary>
        /// Disk Transfer.
        /// </summary>
        public double? DiskTransfer
        {
            get
            {
                return diskTransfer;
            }
            set
            {
                diskTransfer = value;
            }
        }

        /// <summary>
        /// Disk Reads.
        /// </summary>
        public double? DiskReads
        {
            get
            {
                return diskReads;
            }
            set
            {
                diskReads = value;
            }
        }

        /// <summary>
        /// Disk Writes.
        /// </summary>
        public double? DiskWrites
        {
            get
            {
                return diskWrites;
            }
            set
            {
                diskWrites = value;
            }
        }

        /// <summary>
        /// Total Disk IOPS.
        /// </summary>
        public double? TotalDiskIOPS
        {
            get
            {
                return totalDiskIOPS;
            }
            set
            {
                totalDiskIOPS = value;
            }
        }

        /// <summary>
        /// VolumeTypeID through SCSIPortOffset are data members with no Order.
        /// DataContractSerializer therefore writes them before every Order = 1 member, and each
        /// group is sorted alphabetically by wire name. Moving one of them into the Order = 1 group
        /// changes element order, and a peer that expects the old order skips the out-of-place
        /// elements.
        /// </summary>
        public VolumeType VolumeTypeID
        {
            get { return volumeTypeID; }
            set { volumeTypeID = value; }
        }

        public string DeviceId
        {
            get { return deviceId; }
            set { deviceId = value; }
        }

        public string DiskSerialNumber
        {
            get { return diskSerialNumber; }
            set { diskSerialNumber = value; }
        }

        public string InterfaceType
        {
            get { return interfaceType; }
            set { interfaceType = value; }
        }

        public int? SCSITargetId
        {
            get { return scsiTargetId; }
            set { scsiTargetId = value; }
        }

        public int? SCSIPortId
        {
            get { return scsiPortId; }
            set { scsiPortId = value; }
        }

        public int? SCSILunId
        {
            get { return scsiLunId; }
            set { scsiLunId = value; }
        }

        public string SCSIControllerId
        {
            get { return scsiControllerId; }
            set { scsiControllerId = value; }
        }

        public int? SCSIPortOffset
        {
            get { return scsiPortOffset; }
            set { scsiPortOffset = value; }
        }

		/// <summary>
		/// Volume ID.
		/// </summary>
		public int ID
		{
			// Read-only view of volumeID, the same field VolumeId reads and writes. Change the
			// identifier through VolumeId.
			get { return volumeID; }
		}

		/// <summary>
		/// Gets a string representation of the volume.
		/// </summary>
		/// <returns>Volume properties formated into a string</returns>
		public override string ToString()
		{
			// Builds a multi-line dump for logging. "Volume: " prefixes the first line, each field
			// gets its own line, and the last line has no trailing newline. Dates and numbers are
			// formatted with the current culture, so the same volume prints differently on
			// machines with different regional settings.
			StringBuilder sb = new StringBuilder("Volume: ");

			sb.AppendFormat("Caption:'{0}'", caption);
			sb.AppendLine();
			sb.AppendFormat("ID:{0}", volumeID);
			sb.AppendLine();
			sb.AppendFormat("NodeID:{0}", nodeID);
			sb.AppendLine();
			sb.AppendFormat("LastSync:{0}", lastSync);
			sb.AppendLine();
			sb.AppendFormat("Unmanaged:{0}", unmanaged);
			sb.AppendLine();
			sb.AppendFormat("UnmanageFrom:{0}", unmanageFrom);
			sb.AppendLine();
			sb.AppendFormat("UnmanageUntil:{0}", unmanageUntil);
			sb.AppendLine();
			sb.AppendFormat("VolumeIndex:{0}", volumeIndex);
			sb.AppendLine();
			sb.AppendFormat("PollInterval:{0}", pollInterval);
			sb.AppendLine();
			sb.AppendFormat("StatCollection:{0}", statCollection);
			sb.AppendLine();
			sb.AppendFormat("RediscoveryInterval:{0}", rediscoveryInterval);
			sb.AppendLine();
			sb.AppendFormat("VolumeDescription:'{0}'", volumeDescription);
            sb.AppendLine();
            sb.AppendFormat("VoumeTypeID:'{0}'", volumeTypeID);
            sb.AppendLine();
			sb.AppendFormat("VolumeType:'{0}'", volumeType);
			sb.AppendLine();
			sb.AppendFormat("VolumeTypeIcon:'{0}'", volumeTypeIcon);
			sb.AppendLine();
			sb.AppendFormat("VolumePercentUsed:{0}", volumePercentUsed);
			sb.AppendLine();
			sb.AppendFormat("VolumeSpaceUsed:{0}", volumeSpaceUsed);
			sb.AppendLine();
			sb.AppendFormat("VolumeSpaceAvailable:{0}", volumeSpaceAvailable);
			sb.AppendLine();
			sb.AppendFormat("VolumeSize:{0}", volumeSize);
			sb.AppendLine();
			sb.AppendFormat("Status:{0}", status);
			sb.AppendLine();
            sb.AppendFormat("StatusLED:'{0}'", statusLED);
			sb.AppendLine();
            sb.AppendFormat("VolumeResponding:{0}", volumeResponding);
			sb.AppendLine();
			sb.AppendFormat("VolumeAllocationFailuresThisHour:{0}", volumeAllocationFailuresThisHour);
			sb.AppendLine();
			sb.AppendFormat("VolumeAllocationFailuresToday:{0}", volumeAllocationFailuresToday);
			sb.AppendLine();
			sb.AppendFormat("NextPoll:{0}", nextPoll);
			sb.AppendLine();
			sb.AppendFormat("NextRediscovery:{0}", nextRediscovery);
			sb.AppendLine();
			sb.AppendFormat("FullName:'{0}'", fullName);
			sb.AppendLine();
			// A null nullable value formats as nothing, so a missing queue length shows as
			// DiskQueueLength:'' and a measured zero shows as '0'.
			sb.AppendFormat("DiskQueueLength:'{0}'", diskQueueLength);
			sb.AppendLine();
			sb.AppendFormat("DiskTransfer:'{0}'", diskTransfer);
			sb.AppendLine();
			sb.AppendFormat("DiskReads:'{0}'", diskReads);
			sb.AppendLine();
			sb.AppendFormat("DiskWrites:'{0}'", diskWrites);
			sb.AppendLine();
			sb.AppendFormat("TotalDiskIOPS:'{0}'", totalDiskIOPS);
			sb.AppendLine();
            sb.AppendFormat("DeviceId:'{0}'", deviceId);
            sb.AppendLine();
            // From here on the public properties are read instead of the fields. They return the
            // same fields, so the output is identical.
            sb.AppendFormat("DiskSerialNumber:'{0}'", DiskSerialNumber);
            sb.AppendLine();
            sb.AppendFormat("InterfaceType:'{0}'", InterfaceType);
            sb.AppendLine();
            sb.AppendFormat("SCSITargetId:'{0}'", SCSITargetId);
            sb.AppendLine();
            sb.AppendFormat("SCSIPortId:'{0}'", SCSIPortId);
            sb.AppendLine();
            sb.AppendFormat("SCSILunId:'{0}'", SCSILunId);
            sb.AppendLine();
            sb.AppendFormat("SCSIControllerId:'{0}'", SCSIControllerId);
            sb.AppendLine();
            sb.AppendFormat("SCSIPortOffset:'{0}'", SCSIPortOffset);

			return sb.ToString();
		}

	}

	/// <summary>
	/// A keyed collection of volumes. The storage comes from Collection&lt;int, Volume&gt; through
	/// _values, which FindByNodeID scans.
	/// </summary>
	[DataContract(Name = "Volumes", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class Volumes : Collection<int, Volume>
	{
		/// <summary>
		/// Searches the Collection for nodeID
		/// </summary>
		/// <param name="nodeID">NodeID to search for</param>
		/// <returns>HybridDictionary that contains Volume objects with a NodeID that matched</returns>
        public HybridDictionary FindByNodeID(int nodeID)
		{
			// Returns an untyped HybridDictionary whose keys are the collection's int keys and
			// whose values are Volume objects, so callers must cast both. When nothing matches it
			// returns an empty dictionary, never null.
			HybridDictionary returnDictionary = new HybridDictionary();

			// Every entry is visited, so the cost grows with the whole collection, not with the
			// number of matches.
			foreach(KeyValuePair<int, Volume> row in _values)
			{
				if(row.Value.NodeID == nodeID)
				{
					returnDictionary.Add(row.Key, row.Value);
				}
			}

			return returnDictionary;
		}
	}
}
