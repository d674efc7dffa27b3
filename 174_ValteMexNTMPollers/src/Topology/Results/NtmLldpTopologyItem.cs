/*
 * LLDP topology item extended with a serialized NtmIndex, which is also included in its text form.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Topology.Pollers.Results;

namespace ValteMex.NTM.Pollers.Topology.Results
{
	[DataContract(Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
	[Serializable]
	public class NtmLldpTopologyItem : LldpTopologyItem
	{
		[DataMember]
		public int NtmIndex { get; set; }

		/// <summary>
		/// NtmIndex is format argument 6 but appears second in the text, right after
		/// LocalPortNumber.
		/// </summary>
		public override string ToString()
		{
			return string.Format("LocalPortNumber: {0}, Index: {6}, RemotePortId: {1}, RemotePortDescription: {2}, RemoteSystemName: {3}, RemoteIpAddress: {4}, RemoteIfIndex: {5}",
				LocalPortNumber,
				RemotePortId,
				RemotePortDescription,
				RemoteSystemName,
				RemoteIpAddress,
				RemoteIfIndex,
				NtmIndex
				);
		}
	}
}
