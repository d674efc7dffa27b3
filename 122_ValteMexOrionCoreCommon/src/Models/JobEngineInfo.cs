/*
 * Describes a job engine as a data contract whose identity, host name, IP address and enabled flag
 * are set once by a constructor and have private setters. Obsolete poll and rediscovery intervals
 * stay in the contract so its shape is unchanged. The current constructor leaves those intervals
 * at zero, while the obsolete constructor chains to it and then fills them.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
	[Serializable]
	[DataContract(Name = "JobEngineInfo", Namespace = "http://schemas.valtemex.com/2008/Core")]
	public class JobEngineInfo
	{
		/// <summary>
		/// Every member shares Order 1, so DataContractSerializer orders them alphabetically by
		/// their data member names within that group.
		/// </summary>
		[DataMember(Name = "ID", Order = 1)]
		public int Id { get; private set; }

		[DataMember(Name = "HostName", Order = 1)]
		public string HostName { get; private set; }

		[DataMember(Name = "IPAddress", Order = 1)]
		public string IPAddress { get; private set; }

		[DataMember(Name = "Enabled", Order = 1)]
		public bool Enabled { get; private set; }

		/// <summary>
		/// The obsolete intervals are still serialized, and only the obsolete constructor assigns
		/// them, so instances built otherwise carry 0.
		/// </summary>
		[Obsolete("Obsolete since Core 2018.2 Pacman.", false)]
		[DataMember(Name = "NodePollInterval", Order = 1)]
		public int NodePollInterval { get; private set; }

		[Obsolete("Obsolete since Core 2018.2 Pacman.", false)]
		[DataMember(Name = "InterfacePollInterval", Order = 1)]
		public int InterfacePollInterval { get; private set; }

		[Obsolete("Obsolete since Core 2018.2 Pacman.", false)]
		[DataMember(Name = "VolumePollInterval", Order = 1)]
		public int VolumePollInterval { get; private set; }

		[Obsolete("Obsolete since Core 2018.2 Pacman.", false)]
		[DataMember(Name = "NodeStatPollInterval", Order = 1)]
		public int NodeStatPollInterval { get; private set; }

		[Obsolete("Obsolete since Core 2018.2 Pacman.", false)]
		[DataMember(Name = "InterfaceStatPollInterval", Order = 1)]
		public int InterfaceStatPollInterval { get; private set; }

		[Obsolete("Obsolete since Core 2018.2 Pacman.", false)]
		[DataMember(Name = "VolumeStatPollInterval", Order = 1)]
		public int VolumeStatPollInterval { get; private set; }

		[Obsolete("Obsolete since Core 2018.2 Pacman.", false)]
		[DataMember(Name = "RediscoveryInterval", Order = 1)]
		public int RediscoveryInterval { get; private set; }

		public JobEngineInfo(int id, string hostName, string ipAddress, bool enabled)
		{
			// Only the two strings are checked; empty strings are accepted, and id and enabled
			// take any value.
			if (hostName == null)
			{
				throw new ArgumentNullException("hostName");
			}
			if (ipAddress == null)
			{
				throw new ArgumentNullException("ipAddress");
			}
			Id = id;
			HostName = hostName;
			IPAddress = ipAddress;
			Enabled = enabled;
		}

		[Obsolete("Use different JobEngineInfo constructor. Obsolete since Core 2018.2 Pacman.", false)]
		public JobEngineInfo(int id, string hostName, string ipAddress, bool enabled, int nodePollInterval, int interfacePollInterval, int volumePollInterval, int nodeStatPollInterval, int interfaceStatPollInterval, int volumeStatPollInterval, int rediscoveryInterval)
			: this(id, hostName, ipAddress, enabled)
		{
			NodePollInterval = nodePollInterval;
			InterfacePollInterval = interfacePollInterval;
			VolumePollInterval = volumePollInterval;
			NodeStatPollInterval = nodeStatPollInterval;
			InterfaceStatPollInterval = interfaceStatPollInterval;
			VolumeStatPollInterval = volumeStatPollInterval;
			RediscoveryInterval = rediscoveryInterval;
		}
	}
}
