using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
	/// <summary>
	/// Pcu Class for UPSMonitor module
	/// </summary>
    public class Pcu : IGetIdentifier<int>
	{
		#region Private Variables

		/// <summary>
		/// Every member here uses Order 1. Members with equal Order are serialized alphabetically
		/// by data member name.
		/// </summary>
		[DataMember(Name = "NodeID", Order = 1)]
        private int nodeID = 0;

        [DataMember(Name = "PcuID", Order = 1)]
        private int pcuID = 0;

        [DataMember(Name = "Name", Order = 1)]
        private string name;

        [DataMember(Name = "Model", Order = 1)]
        private string model;

        [DataMember(Name = "SerialNumber", Order = 1)]
        private string serialNumber;

        [DataMember(Name = "BasicBatteryStatus", Order = 1)]
        private int basicBatteryStatus = 0;

        [DataMember(Name = "Status", Order = 1)]
        private int status = 0;

        [DataMember(Name = "FirmwareVersion", Order = 1)]
        private string firmwareVersion;
        
        [DataMember(Name = "ManufactureDateTime", Order = 1)]
        private DateTime manufactureDateTime;

		[DataMember(Name = "RequestInventory", Order = 1)]
		private bool requestInventory = false;

        [DataMember(Name = "PollState", Order = 1)]
        private int pollState = 0;

        [DataMember(Name = "AgentId", Order = 1)]
        private int agentId = 0;

		[DataMember(Name = "AgentOsType", Order = 1)]
		private string agentOsType;

		[DataMember(Name = "OutputStatus", Order = 1)]
		private int outputStatus = 0;

		[DataMember(Name = "LastFailCause", Order = 1)]
		private int lastFailCause = 0;

		[DataMember(Name = "ReplaceIndicator", Order = 1)]
		private int replaceIndicator = 0;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the NodeId.
		/// </summary>
		public int NodeId
		{
			get { return nodeID; }
			set { nodeID = value; }
		}

		/// <summary>
		/// Gets or sets the PcuId.
		/// </summary>
		public int PcuId
		{
			get { return pcuID; }
			set { pcuID = value; }
		}

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

		/// <summary>
		/// Gets or sets the Model.
		/// </summary>
		public string Model
		{
			get { return model; }
			set { model = value; }
		}

		/// <summary>
		/// Gets or sets the Serial Number.
		/// </summary>
		public string SerialNumber
		{
			get { return serialNumber; }
			set { serialNumber = value; }
		}

		/// <summary>
		/// Gets or sets Basic Battery Status.
		/// </summary>
		public int BasicBatteryStatus
		{
			get { return basicBatteryStatus; }
			set { basicBatteryStatus = value; }
		}

		/// <summary>
		/// Gets or sets Status.
		/// </summary>
		public int Status
		{
			get { return status; }
			set { status = value; }
		}

		/// <summary>
		/// Gets or sets Firmware Version.
		/// </summary>
		public string FirmwareVersion
		{
			get { return firmwareVersion; }
			set { firmwareVersion = value; }
		}

		/// <summary>
		/// Gets or sets Manufacture Date.
		/// </summary>
		public DateTime ManufactureDateTime
		{
			get { return manufactureDateTime; }
			set { manufactureDateTime = value; }
		}

		/// <summary>
		/// Gets or sets Inventory Information.
		/// </summary>
		public bool RequestInventory
		{
			get { return requestInventory; }
			set { requestInventory = value; }
		}

		/// <summary>
		/// Gets or sets PollState.
		/// </summary>
		public int PollState
		{
			get { return pollState; }
			set { pollState = value; }
		}

		/// <summary>
		/// Gets or sets Agent Id.
		/// </summary>
        public int AgentId
		{
			get { return agentId; }
			set { agentId = value; }
		}

		/// <summary>
		/// Gets or sets Agent OsType.
		/// </summary>
		public string AgentOsType
		{
			get { return agentOsType; }
			set { agentOsType = value; }
		}

		/// <summary>
		/// Gets or sets output status.
		/// </summary>
		public int OutputStatus
		{
			get { return outputStatus; }
			set { outputStatus = value; }
		}

		/// <summary>
		/// Gets or sets last fail cause.
		/// </summary>
		public int LastFailCause
		{
			get { return lastFailCause; }
			set { lastFailCause = value; }
		}

		/// <summary>
		/// Gets or sets replace indicator.
		/// </summary>
		public int ReplaceIndicator
		{
			get { return replaceIndicator; }
			set { replaceIndicator = value; }
		}

		#endregion
        #region Implementation of IGetIdentifier
        /// <summary>
        /// The identifier is the PcuID, not the NodeId of the owning node.
        /// </summary>
        public int ID
        {
            get { return pcuID;}
        }
        #endregion

        #region ToString()
        /// <summary>
        /// Builds a multi-line dump with one field per line and no trailing newline after the last
        /// field.
        /// </summary>
        public override string ToString()
        {
            // The first field follows the prefix on the same line. For example, PcuID 5 gives
            // "PCU: ID:5" as the first line.
            System.Text.StringBuilder _sb = new System.Text.StringBuilder("PCU: ");

            _sb.AppendFormat("ID:{0}", this.pcuID);
            _sb.AppendLine();
            _sb.AppendFormat("NodeID:{0}", this.nodeID);
            _sb.AppendLine();
            _sb.AppendFormat("Name:{0}", this.name);
            _sb.AppendLine();
            _sb.AppendFormat("Model:{0}", this.model);
            _sb.AppendLine();
            _sb.AppendFormat("SerialNumber:{0}", this.serialNumber);
            _sb.AppendLine();
            _sb.AppendFormat("BasicBatteryStatus:{0}", this.basicBatteryStatus);
            _sb.AppendLine();
            _sb.AppendFormat("Status:{0}", this.status);
            _sb.AppendLine();
            _sb.AppendFormat("FirmwareVersion:{0}", this.firmwareVersion);
            _sb.AppendLine();
            // The date is formatted with the current culture, so the text differs between
            // machines.
            _sb.AppendFormat("ManufactureDateTime:{0}", this.manufactureDateTime);
            _sb.AppendLine();
            _sb.AppendFormat("RequestInventory:{0}", this.requestInventory);
            _sb.AppendLine();
            _sb.AppendFormat("PollState:{0}", this.pollState);
			_sb.AppendLine();
			_sb.AppendFormat("AgentId:{0}", this.agentId);
			_sb.AppendLine();
			// From this field on, values are wrapped in single quotes, so a null or empty string
			// prints as ''.
			_sb.AppendFormat("AgentOsType:'{0}'", this.agentOsType);
			_sb.AppendLine();
			_sb.AppendFormat("OutputStatus:'{0}'", this.outputStatus);
			_sb.AppendLine();
			_sb.AppendFormat("LastFailCause:'{0}'", this.lastFailCause);
			_sb.AppendLine();
			_sb.AppendFormat("ReplaceIndicator:'{0}'", this.replaceIndicator);

            return _sb.ToString();
        }
        #endregion
    }
}
