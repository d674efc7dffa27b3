/*
 * Describes one NetFlow collector endpoint as an address string and a port, with value equality on
 * both so configurations can match collectors across separate instances.
 */
using System;
using System.Net;
using System.Runtime.Serialization;

namespace ValteMex.Netflow.Contracts.DeviceConfiguration
{
	[DataContract(Name = "NetflowCollector", Namespace = "http://schema.example/2009/07/NTA")]
	public class NetflowCollector
	{
		[DataMember(Order = 1, Name = "IpAddress", IsRequired = true)]
		public string IpAddress { get; set; }

		[DataMember(Order = 2, Name = "Port", IsRequired = true)]
		public uint Port { get; set; }

		public NetflowCollector()
		{
		}

		public NetflowCollector(string ipAddress, uint port)
		{
			this.IpAddress = ipAddress;
			this.Port = port;
		}

		public NetflowCollector(IPAddress ipAddress, uint port)
		{
			// The address is kept as text, so later equality compares strings, not parsed
			// addresses.
			this.IpAddress = Convert.ToString(ipAddress);
			this.Port = port;
		}

		public override string ToString()
		{
			return string.Format("IpAddress: {0}; Port: {1};", IpAddress, Port);
		}

		public override bool Equals(object obj)
		{
			if (!(obj is NetflowCollector)) return false;
			NetflowCollector x = (NetflowCollector)obj;

			return IpAddress.Equals(x.IpAddress) && Port == x.Port;
		}

		public override int GetHashCode()
		{
			// Built from the same two fields that Equals uses, so equal collectors hash alike.
			return (IpAddress.GetHashCode() * 43 ^ Port.GetHashCode());
		}
	}
}
