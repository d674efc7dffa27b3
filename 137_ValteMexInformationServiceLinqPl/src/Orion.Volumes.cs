namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    
	/// <summary>
	/// <br/>
	/// <br><b>Description:</b></br>
	/// <br>Volume details.</br>
	/// </summary>
	[EntityAttribute("Orion.Volumes")]
	public class Volumes: ValteMex.InformationService.Linq.Plugins.OLM.System.ManagedEntity, ISwisEntity
	{
		private string _Caption;
		private string _DeviceId;
		private Nullable<double> _DiskQueueLength;
		private Nullable<double> _DiskReads;
		private string _DiskSerialNumber;
		private Nullable<double> _DiskTransfer;
		private Nullable<double> _DiskWrites;
		private string _DisplayName;
		private string _FullName;
		private string _Icon;
		private Nullable<int> _Index;
		private string _InterfaceType;
		private Nullable<DateTime> _LastSync;
		private Nullable<DateTime> _NextPoll;
		private Nullable<DateTime> _NextRediscovery;
		private Nullable<int> _NodeID;
		private string _OrionIdColumn;
		private string _OrionIdPrefix;
		private Nullable<int> _PollInterval;
		private Nullable<int> _RediscoveryInterval;
		private Nullable<char> _Responding;
		private string _SCSIControllerId;
		private Nullable<int> _SCSILunId;
		private Nullable<int> _SCSIPortId;
		private Nullable<int> _SCSIPortOffset;
		private Nullable<int> _SCSITargetId;
		private Nullable<double> _Size;
		private Nullable<int> _StatCollection;
		private Nullable<int> _Status;
		private string _StatusIcon;
		private string _StatusLED;
		private Nullable<double> _TotalDiskIOPS;
		private string _Type;
		private Nullable<int> _VolumeAllocationFailuresThisHour;
		private Nullable<int> _VolumeAllocationFailuresToday;
		private string _VolumeDescription;
		private Nullable<int> _VolumeID;
		private Nullable<int> _VolumeIndex;
		private Nullable<float> _VolumePercentUsed;
		private Nullable<char> _VolumeResponding;
		private Nullable<double> _VolumeSize;
		private Nullable<double> _VolumeSpaceAvailable;
		private Nullable<double> _VolumeSpaceUsed;
		private string _VolumeType;
		private Nullable<int> _VolumeTypeID;
		private string _VolumeTypeIcon;
		private List<object> _CustomProperties;
		private List<object> _ForecastCapacity;
		private List<object> _Node;
		private List<object> _Stats;
		private List<object> _TechnologyPollingAssignments;
		private List<object> _VolumePerformanceHistory;
		private List<object> _VolumeUsageHistory;
		private List<object> _WebUri;

		public Volumes()
		{
			// Each entry ties an entity property name to the database column it reads and writes.
			// Several properties share one column: Caption and DisplayName use Caption;
			// Description, Type and VolumeType use VolumeType; Icon and VolumeTypeIcon use
			// VolumeTypeIcon; Index and VolumeIndex use VolumeIndex; Responding and
			// VolumeResponding use VolumeResponding; Size and VolumeSize use VolumeSize; Status
			// and StatusDescription use Status; StatusIcon and StatusLED use StatusLED. Setting
			// one of a pair does not change the backing field of the other on this object, so a
			// caller that sets both with different values sends two writes to the same column.
			this.propertyMapping = new Dictionary<string, string>();
			// The keys must match the names given in each PropertyAttribute, since both are the
			// same string used when a setter calls SetValue.
			this.propertyMapping["Caption"] = "dbo.Volumes.Caption";
			// Description has no property in this class; it exists only as a mapping onto the
			// VolumeType column.
			this.propertyMapping["Description"] = "dbo.Volumes.VolumeType";
			this.propertyMapping["DeviceId"] = "dbo.Volumes.DeviceId";
			this.propertyMapping["DiskQueueLength"] = "dbo.Volumes.DiskQueueLength";
			this.propertyMapping["DiskReads"] = "dbo.Volumes.DiskReads";
			this.propertyMapping["DiskSerialNumber"] = "dbo.Volumes.DiskSerialNumber";
			this.propertyMapping["DiskTransfer"] = "dbo.Volumes.DiskTransfer";
			this.propertyMapping["DiskWrites"] = "dbo.Volumes.DiskWrites";
			// DisplayName reads and writes the same column as Caption, so the two values stay the
			// same in the database whichever was set last.
			this.propertyMapping["DisplayName"] = "dbo.Volumes.Caption";
			this.propertyMapping["FullName"] = "dbo.Volumes.FullName";
			this.propertyMapping["Icon"] = "dbo.Volumes.VolumeTypeIcon";
			this.propertyMapping["Index"] = "dbo.Volumes.VolumeIndex";
			this.propertyMapping["InterfaceType"] = "dbo.Volumes.InterfaceType";
			this.propertyMapping["LastSync"] = "dbo.Volumes.LastSync";
			this.propertyMapping["NextPoll"] = "dbo.Volumes.NextPoll";
			this.propertyMapping["NextRediscovery"] = "dbo.Volumes.NextRediscovery";
			this.propertyMapping["NodeID"] = "dbo.Volumes.NodeID";
			this.propertyMapping["PollInterval"] = "dbo.Volumes.PollInterval";
			this.propertyMapping["RediscoveryInterval"] = "dbo.Volumes.RediscoveryInterval";
			this.propertyMapping["Responding"] = "dbo.Volumes.VolumeResponding";
			this.propertyMapping["SCSIControllerId"] = "dbo.Volumes.SCSIControllerId";
			this.propertyMapping["SCSILunId"] = "dbo.Volumes.SCSILunId";
			this.propertyMapping["SCSIPortId"] = "dbo.Volumes.SCSIPortId";
			this.propertyMapping["SCSIPortOffset"] = "dbo.Volumes.SCSIPortOffset";
			this.propertyMapping["SCSITargetId"] = "dbo.Volumes.SCSITargetId";
			// Size is stored in the VolumeSize column, the same one as the VolumeSize property
			// below.
			this.propertyMapping["Size"] = "dbo.Volumes.VolumeSize";
			this.propertyMapping["StatCollection"] = "dbo.Volumes.StatCollection";
			this.propertyMapping["Status"] = "dbo.Volumes.Status";
			// StatusDescription has no property here and reads the numeric Status column.
			this.propertyMapping["StatusDescription"] = "dbo.Volumes.Status";
			this.propertyMapping["StatusIcon"] = "dbo.Volumes.StatusLED";
			this.propertyMapping["StatusLED"] = "dbo.Volumes.StatusLED";
			this.propertyMapping["TotalDiskIOPS"] = "dbo.Volumes.TotalDiskIOPS";
			this.propertyMapping["Type"] = "dbo.Volumes.VolumeType";
			// UnManageFrom, UnManageUntil and UnManaged have no properties in this class. They are
			// mapped so that queries can name those columns.
			this.propertyMapping["UnManageFrom"] = "dbo.Volumes.UnManageFrom";
			this.propertyMapping["UnManageUntil"] = "dbo.Volumes.UnManageUntil";
			this.propertyMapping["UnManaged"] = "dbo.Volumes.UnManaged";
			this.propertyMapping["VolumeAllocationFailuresThisHour"] = "dbo.Volumes.VolumeAllocationFailuresThisHour";
			this.propertyMapping["VolumeAllocationFailuresToday"] = "dbo.Volumes.VolumeAllocationFailuresToday";
			this.propertyMapping["VolumeDescription"] = "dbo.Volumes.VolumeDescription";
			this.propertyMapping["VolumeID"] = "dbo.Volumes.VolumeID";
			this.propertyMapping["VolumeIndex"] = "dbo.Volumes.VolumeIndex";
			this.propertyMapping["VolumePercentUsed"] = "dbo.Volumes.VolumePercentUsed";
			this.propertyMapping["VolumeResponding"] = "dbo.Volumes.VolumeResponding";
			this.propertyMapping["VolumeSize"] = "dbo.Volumes.VolumeSize";
			this.propertyMapping["VolumeSpaceAvailable"] = "dbo.Volumes.VolumeSpaceAvailable";
			this.propertyMapping["VolumeSpaceUsed"] = "dbo.Volumes.VolumeSpaceUsed";
			this.propertyMapping["VolumeType"] = "dbo.Volumes.VolumeType";
			this.propertyMapping["VolumeTypeID"] = "dbo.Volumes.VolumeTypeID";
			this.propertyMapping["VolumeTypeIcon"] = "dbo.Volumes.VolumeTypeIcon";

		}

		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>Full name of the volume.</br>
		/// </summary>
		[PropertyAttribute("Caption")]
		public string Caption
		{
			get
			{
				return this._Caption;
			}
			set
			{
				// Every tracked setter calls SetValue with the property name before it stores the
				// field. If SetValue throws, the field keeps its old value.
				this.SetValue("Caption", value);
				this._Caption = value;
			}
		}

		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>URL pointing to the web console presenting this object</br>
		/// </summary>
		[PropertyAttribute("DetailsUrl", ReadOnly = true)]
		public string DetailsUrl { get; set; }
		/// <summary>
		/// DeviceId has no summary of its own but is tracked and mapped the same way as the
		/// properties around it.
		/// </summary>
		[PropertyAttribute("DeviceId")]
		public string DeviceId
		{
			get
			{
				return this._DeviceId;
			}
			set
			{
				this.SetValue("DeviceId", value);
				this._DeviceId = value;
			}
		}

		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>The average queue length for requests to the volume during the sample interval, as observed by stat collector.</br>
		/// 	<br /><br /><span><i>Creatable</i></span>&nbsp;<span><i>Updatable</i></span>
		/// </summary>
		[PropertyAttribute("DiskQueueLength")]
		public Nullable<double> DiskQueueLength
		{
			get
			{
				return this._DiskQueueLength;
			}
			set
			{
				this.SetValue("DiskQueueLength", value);
				this._DiskQueueLength = value;
			}
		}

		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>Number of disk reads per second for the volume.</br>
		/// 	<br /><br /><span><i>Creatable</i></span>&nbsp;<span><i>Updatable</i></span>
		/// </summary>
		[PropertyAttribute("DiskReads")]
		public Nullable<double> DiskReads
		{
			get
			{
				return this._DiskReads;
			}
			set
			{
				this.SetValue("DiskReads", value);
				this._DiskReads = value;
			}
		}

		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>Serial number, if applicable.</br>
		/// 	<br /><br /><span><i>Creatable</i></span>&nbsp;<span><i>Updatable</i></span>
		/// </summary>
		[PropertyAttribute("DiskSerialNumber")]
		public string DiskSerialNumber
		{
			get
			{
				return this._DiskSerialNumber;
			}
			set
			{
				this.SetValue("DiskSerialNumber", value);
				this._DiskSerialNumber = value;
			}
		}

		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>Total transfers per second to and from the volume during the sample interval.</br>
		/// 	<br /><br /><span><i>Creatable</i></span>&nbsp;<span><i>Updatable</i></span>
		/// </summary>
		[PropertyAttribute("DiskTransfer")]
		public Nullable<double> DiskTransfer
		{
			get
			{
				return this._DiskTransfer;
			}
			set
			{
				this.SetValue("DiskTransfer", value);
				this._DiskTransfer = value;
			}
		}

		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>Number of disk writes per second for the volume.</br>
		/// 	<br /><br /><span><i>Creatable</i></span>&nbsp;<span><i>Updatable</i></span>
		/// </summary>
		[PropertyAttribute("DiskWrites")]
		public Nullable<double> DiskWrites
		{
			get
			{
				return this._DiskWrites;
			}
			set
			{
				this.SetValue("DiskWrites", value);
				this._DiskWrites = value;
			}
		}

		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>Name to be used for display to user. If not specified, the Caption will be used. May be updated by user.</br>
		/// 	<br /><br /><span><i>Creatable</i></span>&nbsp;<span><i>Updatable</i></span>
		/// </summary>
		[PropertyAttribute("DisplayName")]
		public string DisplayName
		{
			get
			{
				return this._DisplayName;
			}
			set
			{
				this.SetValue("DisplayName", value);
				this._DisplayName = value;
			}
		}

		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>Opaque value assigned to this drive by the OS. Searchable.</br>
		/// 	<br /><br /><span><i>Creatable</i></span>&nbsp;<span><i>Updatable</i></span>
		/// </summary>
		[PropertyAttribute("FullName")]
		public string FullName
		{
			get
			{
				return this._FullName;
			}
			set
			{
				this.SetValue("FullName", value);
				this._FullName = value;
			}
		}

		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>Displayed icon.</br>
		/// 	<br /><br /><span><i>Creatable</i></span>&nbsp;<span><i>Updatable</i></span>
		/// </summary>
		[PropertyAttribute("Icon")]
		public string Icon
		{
			get
			{
				return this._Icon;
			}
			set
			{
				this.SetValue("Icon", value);
				this._Icon = value;
			}
		}

		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>Index to volume. What this corresponds to on a non-Windows machine is questionable.</br>
		/// 	<br /><br /><span><i>Creatable</i></span>&nbsp;<span><i>Updatable</i></span>
		/// </summary>
		[PropertyAttribute("Index")]
		public Nullable<int> Index
		{
			get
			{
				return this._Index;
			}
			set
			{
				this.SetValue("Index", value);
				this._Index = value;
			}
		}

		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>Type of disk interface (ATA, SCSI, IDE, etc.)</br>
		/// 	<br /><br /><span><i>Creatable</i></span>&nbsp;<span><i>Updatable</i></span>
		/// </summary>
		[PropertyAttribute("InterfaceType")]
		public string InterfaceType
		{
			get
			{
				return this._InterfaceType;
			}
			set
			{
				this.SetValue("InterfaceType", value);
				this._InterfaceType = value;
			}
		}

		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>Last time this volume was synced.</br>
		/// 	<br /><br /><span><i>Creatable</i></span>&nbsp;<span><i>Updatable</i></span>
		/// </summary>
		[PropertyAttribute("LastSync")]
		public Nullable<DateTime> LastSync
		{
			get
			{
				return this._LastSync;
			}
			set
			{
				this.SetValue("LastSync", value);
				this._LastSync = value;
			}
		}

		/// <summary>
		/// This property and the other read-only auto-properties (DetailsUrl, SkippedPollingCycles,
		/// VolumePercentAvailable, VolumeSpaceAvailableExp) do not call SetValue and have no column
		/// mapping in this class. Setting them therefore records no change to send on update.
		/// </summary>
		[PropertyAttribute("MinutesSinceLastSync", ReadOnly = true)]
		public Nullable<int> MinutesSinceLastSync { get; set; }
		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>Next time this volume is polled by a poller.</br>
		/// </summary>
		[PropertyAttribute("NextPoll")]
		public Nullable<DateTime> NextPoll
		{
			get
			{
				return this._NextPoll;
			}
			set
			{
				this.SetValue("NextPoll", value);
				this._NextPoll = value;
			}
		}

		[PropertyAttribute("NextRediscovery")]
		public Nullable<DateTime> NextRediscovery
		{
			get
			{
				return this._NextRediscovery;
			}
			set
			{
				this.SetValue("NextRediscovery", value);
				this._NextRediscovery = value;
			}
		}

		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>Node relatedt to this volume. Searchable.</br>
		/// 	<br /><br /><span><i>Key</i></span>
		/// </summary>
		[PropertyAttribute("NodeID", Key = true)]
		public Nullable<int> NodeID
		{
			get
			{
				return this._NodeID;
			}
			set
			{
				this.SetValue("NodeID", value);
				this._NodeID = value;
			}
		}

		/// <summary>
		/// OrionIdColumn and OrionIdPrefix are tracked through SetValue but have no entry in the
		/// constructor's mapping table.
		/// </summary>
		[PropertyAttribute("OrionIdColumn")]
		public string OrionIdColumn
		{
			get
			{
				return this._OrionIdColumn;
			}
			set
			{
				this.SetValue("OrionIdColumn", value);
				this._OrionIdColumn = value;
			}
		}

		[PropertyAttribute("OrionIdPrefix")]
		public string OrionIdPrefix
		{
			get
			{
				return this._OrionIdPrefix;
			}
			set
			{
				this.SetValue("OrionIdPrefix", value);
				this._OrionIdPrefix = value;
			}
		}

		[PropertyAttribute("PollInterval")]
		public Nullable<int> PollInterval
		{
			get
			{
				return this._PollInterval;
			}
			set
			{
				this.SetValue("PollInterval", value);
				this._PollInterval = value;
			}
		}

		[PropertyAttribute("RediscoveryInterval")]
		public Nullable<int> RediscoveryInterval
		{
			get
			{
				return this._RediscoveryInterval;
			}
			set
			{
				this.SetValue("RediscoveryInterval", value);
				this._RediscoveryInterval = value;
			}
		}

		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>True if the volume is responding.</br>
		/// 	<br /><br /><span><i>Creatable</i></span>&nbsp;<span><i>Updatable</i></span>
		/// </summary>
		[PropertyAttribute("Responding")]
		public Nullable<char> Responding
		{
			// Responding is a nullable char rather than a bool, and it maps to the
			// VolumeResponding column.
			get
			{
				return this._Responding;
			}
			set
			{
				this.SetValue("Responding", value);
				this._Responding = value;
			}
		}

		[PropertyAttribute("SCSIControllerId")]
		public string SCSIControllerId
		{
			get
			{
				return this._SCSIControllerId;
			}
			set
			{
				this.SetValue("SCSIControllerId", value);
				this._SCSIControllerId = value;
			}
		}

		[PropertyAttribute("SCSILunId")]
		public Nullable<int> SCSILunId
		{
			get
			{
				return this._SCSILunId;
			}
			set
			{
				this.SetValue("SCSILunId", value);
				this._SCSILunId = value;
			}
		}

		[PropertyAttribute("SCSIPortId")]
		public Nullable<int> SCSIPortId
		{
			get
			{
				return this._SCSIPortId;
			}
			set
			{
				this.SetValue("SCSIPortId", value);
				this._SCSIPortId = value;
			}
		}

		[PropertyAttribute("SCSIPortOffset")]
		public Nullable<int> SCSIPortOffset
		{
			get
			{
				return this._SCSIPortOffset;
			}
			set
			{
				this.SetValue("SCSIPortOffset", value);
				this._SCSIPortOffset = value;
			}
		}

		[PropertyAttribute("SCSITargetId")]
		public Nullable<int> SCSITargetId
		{
			get
			{
				return this._SCSITargetId;
			}
			set
			{
				this.SetValue("SCSITargetId", value);
				this._SCSITargetId = value;
			}
		}

		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>Size of this volume in bytes (use VolumeSize because it is mapped to Size)</br>
		/// 	<br /><br /><span><i>Creatable</i></span>&nbsp;<span><i>Updatable</i></span>
		/// </summary>
		[PropertyAttribute("Size")]
		public Nullable<double> Size
		{
			// Size and VolumeSize keep separate fields even though they map to one column.
			get
			{
				return this._Size;
			}
			set
			{
				this.SetValue("Size", value);
				this._Size = value;
			}
		}

		[PropertyAttribute("SkippedPollingCycles", ReadOnly = true)]
		public Nullable<int> SkippedPollingCycles { get; set; }
		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>ID of the stat collection assigned to this volume.</br>
		/// </summary>
		[PropertyAttribute("StatCollection")]
		public Nullable<int> StatCollection
		{
			get
			{
				return this._StatCollection;
			}
			set
			{
				this.SetValue("StatCollection", value);
				this._StatCollection = value;
			}
		}

		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>Status of this volume:
		/// 	<br/>
		/// 	<br/>
		/// 	<div style="margin-left: 20px">
		/// 	 
		/// 	<table border="1">
		/// 	 
		/// 	<tr>
		/// 		<td><i>Value</i></td>
		/// 		<td><i>Meaning</i></td>
		/// 	</tr>
		/// 	<tr>
		/// 		<td>0</td>
		/// 		<td>Unknown</td>
		/// 	</tr>
		/// 	<tr>
		/// 		<td>1</td>
		/// 		<td>Up (current values are below error &amp; warning thresholds and the volume is operational)</td>
		/// 	</tr>
		/// 	<tr>
		/// 		<td>2</td>
		/// 		<td>Down (volume is not operational)</td>
		/// 	</tr>
		/// 	<tr>
		/// 		<td>3</td>
		/// 		<td>Warning (one or more current values are beyond the warning threshold)</td>
		/// 	</tr>
		/// 	<tr>
		/// 		<td>7</td>
		/// 		<td>External</td>
		/// 	</tr>
		/// 	<tr>
		/// 		<td>14</td>
		/// 		<td>Unmanaged (volume won't be polled)</td>
		/// 	</tr>
		/// 	<tr>
		/// 		<td>15</td>
		/// 		<td>Unplugged (the volume doesn't exist)</td>
		/// 	</tr>
		/// 	<tr>
		/// 		<td>17</td>
		/// 		<td>Partly unavailable (one or more volumes are polled inner pollers are polled, counter subnodes are disabled)</td>
		/// 	</tr>
		/// 	<tr>
		/// 		<td>18</td>
		/// 		<td>Misconfigured (polling failed due to wrong parameters, e.g. invalid community, wrong ip, incompatible inner poller)</td>
		/// 	</tr>
		/// 	<tr>
		/// 		<td>19</td>
		/// 		<td>Packet Loss Down (request for one or more volumes timed out)</td>
		/// 	</tr>
		/// 	</table>
		/// 	 
		/// 	</div>
		/// </br>
		/// </summary>
		[PropertyAttribute("Status")]
		public Nullable<int> Status
		{
			get
			{
				return this._Status;
			}
			// Status is a plain int code; see the table in the summary above for the values.
			set
			{
				this.SetValue("Status", value);
				this._Status = value;
			}
		}

		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>Icon corresponding to the current status.</br>
		/// </summary>
		[PropertyAttribute("StatusIcon")]
		public string StatusIcon
		{
			get
			{
				return this._StatusIcon;
			}
			set
			{
				this.SetValue("StatusIcon", value);
				this._StatusIcon = value;
			}
		}

		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>Icon corresponding to the current status.</br>
		/// </summary>
		[PropertyAttribute("StatusLED")]
		public string StatusLED
		{
			get
			{
				return this._StatusLED;
			}
			set
			{
				this.SetValue("StatusLED", value);
				this._StatusLED = value;
			}
		}

		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>Total number of disk IOPS. DiskIOPS = TransferPerSec. Read-only.</br>
		/// 	<br /><br /><span><i>Creatable</i></span>&nbsp;<span><i>Updatable</i></span>
		/// </summary>
		[PropertyAttribute("TotalDiskIOPS")]
		public Nullable<double> TotalDiskIOPS
		{
			get
			{
				return this._TotalDiskIOPS;
			}
			set
			{
				this.SetValue("TotalDiskIOPS", value);
				this._TotalDiskIOPS = value;
			}
		}

		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>Type of this volume, mapped to the same column as VolumeType.</br>
		/// 	<br /><br /><span><i>Creatable</i></span>&nbsp;<span><i>Updatable</i></span>
		/// </summary>
		[PropertyAttribute("Type")]
		public string Type
		{
			// Type shares the VolumeType column with VolumeType and Description.
			get
			{
				return this._Type;
			}
			set
			{
				this.SetValue("Type", value);
				this._Type = value;
			}
		}

		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>The number of failed allocation requests to the volume this past hour.</br>
		/// 	<br /><br /><span><i>Creatable</i></span>&nbsp;<span><i>Updatable</i></span>
		/// </summary>
		[PropertyAttribute("VolumeAllocationFailuresThisHour")]
		public Nullable<int> VolumeAllocationFailuresThisHour
		{
			get
			{
				return this._VolumeAllocationFailuresThisHour;
			}
			set
			{
				this.SetValue("VolumeAllocationFailuresThisHour", value);
				this._VolumeAllocationFailuresThisHour = value;
			}
		}

		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>The number of failed allocation requests to the volume today.</br>
		/// 	<br /><br /><span><i>Creatable</i></span>&nbsp;<span><i>Updatable</i></span>
		/// </summary>
		[PropertyAttribute("VolumeAllocationFailuresToday")]
		public Nullable<int> VolumeAllocationFailuresToday
		{
			get
			{
				return this._VolumeAllocationFailuresToday;
			}
			set
			{
				this.SetValue("VolumeAllocationFailuresToday", value);
				this._VolumeAllocationFailuresToday = value;
			}
		}

		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>Caption (could be used for custom use case. Let's leave it this way for now...)</br>
		/// 	<br /><br /><span><i>Creatable</i></span>&nbsp;<span><i>Updatable</i></span>
		/// </summary>
		[PropertyAttribute("VolumeDescription")]
		public string VolumeDescription
		{
			get
			{
				return this._VolumeDescription;
			}
			set
			{
				this.SetValue("VolumeDescription", value);
				this._VolumeDescription = value;
			}
		}

		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>Volume unique ID in Orion. Searchable.
		/// 	<br/>
		/// 	<br/>
		/// 	<div style="margin-left: 20px">
		/// 	 
		/// 	<table border="1">
		/// 	 
		/// 	<tr>
		/// 		<td><i>Type</i></td>
		/// 		<td><i>Comment</i></td>
		/// 	</tr>
		/// 	<tr>
		/// 		<td>System.Int32</td>
		/// 		<td>This is Orion side volume identifier</td>
		/// 	</tr>
		/// 	</table>
		/// 	 
		/// 	</div>
		/// </br>
		/// 	<br /><br /><span><i>Creatable</i></span>&nbsp;<span><i>Updatable</i></span>&nbsp;<span><i>Key</i></span>
		/// </summary>
		[PropertyAttribute("VolumeID", Key = true)]
		public Nullable<int> VolumeID
		{
			// VolumeID is the second key, next to NodeID.
			get
			{
				return this._VolumeID;
			}
			set
			{
				this.SetValue("VolumeID", value);
				this._VolumeID = value;
			}
		}

		[PropertyAttribute("VolumeIndex")]
		public Nullable<int> VolumeIndex
		{
			get
			{
				return this._VolumeIndex;
			}
			set
			{
				this.SetValue("VolumeIndex", value);
				this._VolumeIndex = value;
			}
		}

		[PropertyAttribute("VolumePercentAvailable", ReadOnly = true)]
		public Nullable<double> VolumePercentAvailable { get; set; }
		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>Percent of volume space used.</br>
		/// 	<br /><br /><span><i>Creatable</i></span>&nbsp;<span><i>Updatable</i></span>
		/// </summary>
		[PropertyAttribute("VolumePercentUsed")]
		public Nullable<float> VolumePercentUsed
		{
			// VolumePercentUsed is a float, while the other capacity values are doubles.
			get
			{
				return this._VolumePercentUsed;
			}
			set
			{
				this.SetValue("VolumePercentUsed", value);
				this._VolumePercentUsed = value;
			}
		}

		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>True if the volume is responding.</br>
		/// 	<br /><br /><span><i>Creatable</i></span>&nbsp;<span><i>Updatable</i></span>
		/// </summary>
		[PropertyAttribute("VolumeResponding")]
		public Nullable<char> VolumeResponding
		{
			get
			{
				return this._VolumeResponding;
			}
			set
			{
				this.SetValue("VolumeResponding", value);
				this._VolumeResponding = value;
			}
		}

		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>Size of this volume in bytes</br>
		/// 	<br /><br /><span><i>Creatable</i></span>&nbsp;<span><i>Updatable</i></span>
		/// </summary>
		[PropertyAttribute("VolumeSize")]
		public Nullable<double> VolumeSize
		{
			get
			{
				return this._VolumeSize;
			}
			set
			{
				this.SetValue("VolumeSize", value);
				this._VolumeSize = value;
			}
		}

		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>Number of bytes available to OS on this volume.</br>
		/// 	<br /><br /><span><i>Creatable</i></span>&nbsp;<span><i>Updatable</i></span>
		/// </summary>
		[PropertyAttribute("VolumeSpaceAvailable")]
		public Nullable<double> VolumeSpaceAvailable
		{
			get
			{
				return this._VolumeSpaceAvailable;
			}
			set
			{
				this.SetValue("VolumeSpaceAvailable", value);
				this._VolumeSpaceAvailable = value;
			}
		}

		[PropertyAttribute("VolumeSpaceAvailableExp", ReadOnly = true)]
		public Nullable<double> VolumeSpaceAvailableExp { get; set; }
		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>Number of bytes used on this volume.</br>
		/// 	<br /><br /><span><i>Creatable</i></span>&nbsp;<span><i>Updatable</i></span>
		/// </summary>
		[PropertyAttribute("VolumeSpaceUsed")]
		public Nullable<double> VolumeSpaceUsed
		{
			get
			{
				return this._VolumeSpaceUsed;
			}
			set
			{
				this.SetValue("VolumeSpaceUsed", value);
				this._VolumeSpaceUsed = value;
			}
		}

		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>Type of this volume (fixed disk, mapped network drive, etc.)</br>
		/// 	<br /><br /><span><i>Creatable</i></span>&nbsp;<span><i>Updatable</i></span>
		/// </summary>
		[PropertyAttribute("VolumeType")]
		public string VolumeType
		{
			get
			{
				return this._VolumeType;
			}
			set
			{
				this.SetValue("VolumeType", value);
				this._VolumeType = value;
			}
		}

		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>ID of the volume type of this volume, as defined in the scMonList.xml file.</br>
		/// 	<br /><br /><span><i>Creatable</i></span>&nbsp;<span><i>Updatable</i></span>
		/// </summary>
		[PropertyAttribute("VolumeTypeID")]
		public Nullable<int> VolumeTypeID
		{
			get
			{
				return this._VolumeTypeID;
			}
			set
			{
				this.SetValue("VolumeTypeID", value);
				this._VolumeTypeID = value;
			}
		}

		/// <summary>
		/// <br/>
		/// <br><b>Description:</b></br>
		/// <br>Icon associated with the type of volume.</br>
		/// 	<br /><br /><span><i>Creatable</i></span>&nbsp;<span><i>Updatable</i></span>
		/// </summary>
		[PropertyAttribute("VolumeTypeIcon")]
		public string VolumeTypeIcon
		{
			get
			{
				return this._VolumeTypeIcon;
			}
			set
			{
				this.SetValue("VolumeTypeIcon", value);
				this._VolumeTypeIcon = value;
			}
		}

		/// <summary>
		/// The single navigation property is filled by the query layer, while the Associated
		/// collection below is filled only by GetCustomProperties. The two are not kept in step.
		/// </summary>
		[PropertyAttribute("CustomProperties", NavigationProperty = true)]
		public VolumesCustomProperties CustomProperties { get; set; }
		[PropertyAttribute("AssociatedCustomProperties", NavigationPropertyCollection = true)]
		public List<VolumesCustomProperties> AssociatedCustomProperties
		{
			get
			{
				// This stays null until GetCustomProperties has run. After that, each read returns
				// a new list built from the cached items, so changing the returned list does not
				// change the cache.
				var temp = CastCollection<VolumesCustomProperties>(this._CustomProperties);
				if (temp != null)
				{
				    return temp.ToList();
				}
				else
				{
				    return null;
				}
			}
		}

		/// <summary>
		/// This loads the custom property rows whose Volume navigation points at this entity's Uri.
		/// It runs the query at once, replaces the cached collection, and returns the same items.
		/// </summary>
		public List<VolumesCustomProperties> GetCustomProperties(SwisContext ctx)
		{
			if(ctx == null)
			{
				// The context is checked first, so a null context fails before the Uri is read.
				throw new ArgumentNullException("ctx");
			}

			// A volume that has not been read or created has no Uri and cannot be matched, so both
			// null and empty are rejected.
			if (string.IsNullOrEmpty(this.Uri))
			{
				throw new ArgumentNullException("Uri");
			}

			// ToList runs the query now, so the cache holds a fixed snapshot and no deferred query
			// tied to the context.
			var res = ctx.Entity<VolumesCustomProperties>().Where(p => p.Volume.Uri == Uri).ToList();
			// Storing the result as objects lets every related type share the same kind of backing
			// field; the Associated getter casts it back.
			this._CustomProperties = CastCollection<object>(res);
			return res;
		}

		[PropertyAttribute("ForecastCapacity", NavigationProperty = true)]
		public VolumesForecastCapacity ForecastCapacity { get; set; }
		[PropertyAttribute("AssociatedForecastCapacity", NavigationPropertyCollection = true)]
		public List<VolumesForecastCapacity> AssociatedForecastCapacity
		{
			get
			{
				// This is null until GetForecastCapacity has been called; otherwise it returns a
				// fresh copy of the cache.
				var temp = CastCollection<VolumesForecastCapacity>(this._ForecastCapacity);
				if (temp != null)
				{
				    return temp.ToList();
				}
				else
				{
				    return null;
				}
			}
		}

		/// <summary>
		/// This loads forecast capacity rows linked to this volume by Uri and replaces the cache.
		/// It throws for a null context or a missing Uri.
		/// </summary>
		public List<VolumesForecastCapacity> GetForecastCapacity(SwisContext ctx)
		{
			if(ctx == null)
			{
				throw new ArgumentNullException("ctx");
			}

			if (string.IsNullOrEmpty(this.Uri))
			{
				throw new ArgumentNullException("Uri");
			}

			var res = ctx.Entity<VolumesForecastCapacity>().Where(p => p.Volume.Uri == Uri).ToList();
			this._ForecastCapacity = CastCollection<object>(res);
			return res;
		}

		[PropertyAttribute("Node", NavigationProperty = true)]
		public Nodes Node { get; set; }
		[PropertyAttribute("AssociatedNode", NavigationPropertyCollection = true)]
		public List<Nodes> AssociatedNode
		{
			get
			{
				// This is null until GetNode has been called; otherwise it returns a fresh copy of
				// the cache.
				var temp = CastCollection<Nodes>(this._Node);
				if (temp != null)
				{
				    return temp.ToList();
				}
				else
				{
				    return null;
				}
			}
		}

		/// <summary>
		/// This filters Nodes through their Volumes navigation, not a Volume navigation as the
		/// other loaders do. It checks its arguments in the same order and replaces the cache in
		/// the same way.
		/// </summary>
		public List<Nodes> GetNode(SwisContext ctx)
		{
			if(ctx == null)
			{
				throw new ArgumentNullException("ctx");
			}

			if (string.IsNullOrEmpty(this.Uri))
			{
				throw new ArgumentNullException("Uri");
			}

			var res = ctx.Entity<Nodes>().Where(p => p.Volumes.Uri == Uri).ToList();
			this._Node = CastCollection<object>(res);
			return res;
		}

		[PropertyAttribute("Stats", NavigationProperty = true)]
		public VolumesStats Stats { get; set; }
		[PropertyAttribute("AssociatedStats", NavigationPropertyCollection = true)]
		public List<VolumesStats> AssociatedStats
		{
			get
			{
				// This is null until GetStats has been called; otherwise it returns a fresh copy
				// of the cache.
				var temp = CastCollection<VolumesStats>(this._Stats);
				if (temp != null)
				{
				    return temp.ToList();
				}
				else
				{
				    return null;
				}
			}
		}

		/// <summary>
		/// This loads stats rows linked to this volume by Uri and replaces the cache. It throws for
		/// a null context or a missing Uri.
		/// </summary>
		public List<VolumesStats> GetStats(SwisContext ctx)
		{
			if(ctx == null)
			{
				throw new ArgumentNullException("ctx");
			}

			if (string.IsNullOrEmpty(this.Uri))
			{
				throw new ArgumentNullException("Uri");
			}

			var res = ctx.Entity<VolumesStats>().Where(p => p.Volume.Uri == Uri).ToList();
			this._Stats = CastCollection<object>(res);
			return res;
		}

		[PropertyAttribute("TechnologyPollingAssignments", NavigationProperty = true)]
		public TechnologyPollingAssignments TechnologyPollingAssignments { get; set; }
		[PropertyAttribute("AssociatedTechnologyPollingAssignments", NavigationPropertyCollection = true)]
		public List<TechnologyPollingAssignments> AssociatedTechnologyPollingAssignments
		{
			get
			{
				// This is null until GetTechnologyPollingAssignments has been called; otherwise it
				// returns a fresh copy of the cache.
				var temp = CastCollection<TechnologyPollingAssignments>(this._TechnologyPollingAssignments);
				if (temp != null)
				{
				    return temp.ToList();
				}
				else
				{
				    return null;
				}
			}
		}

		/// <summary>
		/// This loads the polling assignments linked to this volume by Uri and replaces the cache.
		/// It throws for a null context or a missing Uri.
		/// </summary>
		public List<TechnologyPollingAssignments> GetTechnologyPollingAssignments(SwisContext ctx)
		{
			if(ctx == null)
			{
				throw new ArgumentNullException("ctx");
			}

			if (string.IsNullOrEmpty(this.Uri))
			{
				throw new ArgumentNullException("Uri");
			}

			var res = ctx.Entity<TechnologyPollingAssignments>().Where(p => p.Volume.Uri == Uri).ToList();
			this._TechnologyPollingAssignments = CastCollection<object>(res);
			return res;
		}

		[PropertyAttribute("VolumePerformanceHistory", NavigationProperty = true)]
		public VolumePerformanceHistory VolumePerformanceHistory { get; set; }
		[PropertyAttribute("AssociatedVolumePerformanceHistory", NavigationPropertyCollection = true)]
		public List<VolumePerformanceHistory> AssociatedVolumePerformanceHistory
		{
			get
			{
				// This is null until GetVolumePerformanceHistory has been called; otherwise it
				// returns a fresh copy of the cache.
				var temp = CastCollection<VolumePerformanceHistory>(this._VolumePerformanceHistory);
				if (temp != null)
				{
				    return temp.ToList();
				}
				else
				{
				    return null;
				}
			}
		}

		/// <summary>
		/// This loads all performance history rows for this volume at once, so the result grows
		/// with the stored history. It throws for a null context or a missing Uri.
		/// </summary>
		public List<VolumePerformanceHistory> GetVolumePerformanceHistory(SwisContext ctx)
		{
			if(ctx == null)
			{
				throw new ArgumentNullException("ctx");
			}

			if (string.IsNullOrEmpty(this.Uri))
			{
				throw new ArgumentNullException("Uri");
			}

			var res = ctx.Entity<VolumePerformanceHistory>().Where(p => p.Volume.Uri == Uri).ToList();
			this._VolumePerformanceHistory = CastCollection<object>(res);
			return res;
		}

		[PropertyAttribute("VolumeUsageHistory", NavigationProperty = true)]
		public VolumeUsageHistory VolumeUsageHistory { get; set; }
		[PropertyAttribute("AssociatedVolumeUsageHistory", NavigationPropertyCollection = true)]
		public List<VolumeUsageHistory> AssociatedVolumeUsageHistory
		{
			get
			{
				// This is null until GetVolumeUsageHistory has been called; otherwise it returns a
				// fresh copy of the cache.
				var temp = CastCollection<VolumeUsageHistory>(this._VolumeUsageHistory);
				if (temp != null)
				{
				    return temp.ToList();
				}
				else
				{
				    return null;
				}
			}
		}

		/// <summary>
		/// This loads all usage history rows for this volume at once, with the same argument checks
		/// as the other loaders.
		/// </summary>
		public List<VolumeUsageHistory> GetVolumeUsageHistory(SwisContext ctx)
		{
			if(ctx == null)
			{
				throw new ArgumentNullException("ctx");
			}

			if (string.IsNullOrEmpty(this.Uri))
			{
				throw new ArgumentNullException("Uri");
			}

			var res = ctx.Entity<VolumeUsageHistory>().Where(p => p.Volume.Uri == Uri).ToList();
			this._VolumeUsageHistory = CastCollection<object>(res);
			return res;
		}

		[PropertyAttribute("WebUri", NavigationProperty = true)]
		public VolumeWebUri WebUri { get; set; }
		[PropertyAttribute("AssociatedWebUri", NavigationPropertyCollection = true)]
		public List<VolumeWebUri> AssociatedWebUri
		{
			get
			{
				// This is null until GetWebUri has been called; otherwise it returns a fresh copy
				// of the cache.
				var temp = CastCollection<VolumeWebUri>(this._WebUri);
				if (temp != null)
				{
				    return temp.ToList();
				}
				else
				{
				    return null;
				}
			}
		}

		/// <summary>
		/// This loads the web URI rows linked to this volume by Uri and replaces the cache. It
		/// throws for a null context or a missing Uri.
		/// </summary>
		public List<VolumeWebUri> GetWebUri(SwisContext ctx)
		{
			if(ctx == null)
			{
				throw new ArgumentNullException("ctx");
			}

			if (string.IsNullOrEmpty(this.Uri))
			{
				throw new ArgumentNullException("Uri");
			}

			var res = ctx.Entity<VolumeWebUri>().Where(p => p.Volume.Uri == Uri).ToList();
			this._WebUri = CastCollection<object>(res);
			return res;
		}
		/// <summary>
		/// This calls the service verb Remanage on the Orion.Volumes entity. The parameters are
		/// passed through unchecked, in the order the verb expects, and the result is converted to
		/// T.
		/// </summary>
		public static T Remanage<T>(SwisContext db, params object[] parameters)
		{
			return SwisEntity.Invoke<T>(db, "Orion.Volumes", "Remanage", parameters);
		}
		/// <summary>
		/// This form makes the same call but discards the verb's result.
		/// </summary>
		public static void Remanage(SwisContext db, params object[] parameters)
		{
			SwisEntity.Invoke<object>(db, "Orion.Volumes", "Remanage", parameters);
		}
		/// <summary>
		/// This calls the service verb Unmanage. The parameters are forwarded in the verb's own
		/// order with no checks here.
		/// </summary>
		public static T Unmanage<T>(SwisContext db, params object[] parameters)
		{
			return SwisEntity.Invoke<T>(db, "Orion.Volumes", "Unmanage", parameters);
		}
		/// <summary>
		/// This form makes the same call but discards the verb's result.
		/// </summary>
		public static void Unmanage(SwisContext db, params object[] parameters)
		{
			SwisEntity.Invoke<object>(db, "Orion.Volumes", "Unmanage", parameters);
		}
		/// <summary>
		/// This returns the entity the service hands back from the create. The object passed in is
		/// not changed here.
		/// </summary>
		public static Volumes Create(SwisContext db, Volumes entityToCreate)
		{
			return SwisEntity.Create<Volumes>(db, "Orion.Volumes", entityToCreate);
		}

		/// <summary>
		/// This instance form creates this object. Use the returned entity for its service-assigned
		/// values such as Uri.
		/// </summary>
		public Volumes Create(SwisContext db)
		{
			return SwisEntity.Create<Volumes>(db, "Orion.Volumes", this);
		}

		/// <summary>
		/// The Uri identifies the volume to read, and it is passed through without checks.
		/// </summary>
		public static Volumes Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<Volumes>(db, Uri);
		}

		/// <summary>
		/// This reads this object's own Uri. It returns a new entity and does not refresh this one.
		/// </summary>
		public Volumes Read(SwisContext db)
		{
			return SwisEntity.Read<Volumes>(db, this.Uri);
		}

		/// <summary>
		/// If propertySet is null, the choice of columns is left to SwisEntity.Update; otherwise
		/// only the named properties are sent.
		/// </summary>
		public static void Update(SwisContext db, Volumes entityToUpdate, string[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		/// <summary>
		/// This instance form sends this object with the same propertySet rules.
		/// </summary>
		public void Update(SwisContext db, string[] propertySet = null)
		{
			SwisEntity.Update(db, this, propertySet);
		}

		public static void Delete(SwisContext db, Volumes entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}

		/// <summary>
		/// All the entities are deleted in one call to BulkDelete, not one call per item.
		/// </summary>
		public static void BulkDelete(SwisContext db, Volumes[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		/// <summary>
		/// This deletes the volume this object identifies. The object itself stays usable
		/// afterwards.
		/// </summary>
		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}
	}

}
