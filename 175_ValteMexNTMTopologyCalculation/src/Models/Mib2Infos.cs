/*
 * Defines data contracts for a list of nodes, each carrying an IP address and a system name,
 * serialized under fixed contract and member names.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace ValteMex.NTM.Topology.Calculation.Models
{
	[DataContract(Name = "Mib2Infos", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
	public class Mib2Infos
	{
		/// <summary>
		/// DataContractSerializer does not run this constructor when deserializing, so there Nodes
		/// comes only from its element; this empty default covers instances built in code.
		/// </summary>
		public Mib2Infos()
		{
			Nodes = new List<Mib2Info>();
		}

		[DataMember(Name = "Nodes")]
		public List<Mib2Info> Nodes { get; set; }

		public override string ToString()
		{
			return "Nodes: " + Nodes.Count;
		}
	}

	[DataContract(Name = "Mib2Info", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
	public class Mib2Info
	{
		[DataMember(Name = "IPAddress")]
		public string IPAddress { get; set; }

		[DataMember(Name = "SysName")]
		public string SysName { get; set; }

		public override string ToString()
		{
			return "IP: " + IPAddress + " SysName: " + SysName;
		}
	}
}
