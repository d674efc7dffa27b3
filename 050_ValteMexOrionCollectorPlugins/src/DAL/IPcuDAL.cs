/*
 * Reads PCU records by id, by node id, all at once or per server name, and inserts or synchronizes
 * them.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.Collector.Plugins.BL;

namespace ValteMex.Orion.Collector.Plugins.DAL
{
	public interface IPcuDAL
	{
		Pcu GetPcu(Int32 PcuId);
		Pcu GetPcuByNodeId(Int32 nodeID);
		IEnumerable<Pcu> GetPcus();
		IEnumerable<Pcu> GetPcus(string serverName);
		int Insert(Orion.Core.Common.Models.Pcu pcu);
		void SynchronizePcus(IEnumerable<Pcu> pcus);
	}
}
