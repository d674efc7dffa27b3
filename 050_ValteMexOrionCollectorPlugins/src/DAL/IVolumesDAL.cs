/*
 * Reads volumes by id, all at once, by legacy name or by node id, and synchronizes a set of them.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.Collector.Plugins.BL;

namespace ValteMex.Orion.Collector.Plugins.DAL
{
	public interface IVolumesDAL
	{
		Volume GetVolume(Int32 volumeID);
		IEnumerable<Volume> GetVolumes();
		IEnumerable<Volume> GetVolumes(string legacyName);
		IEnumerable<Volume> GetVolumes(Int32 nodeID);

		void SynchronizeVolumes(IEnumerable<Volume> volumes);
	}
}
