/*
 * Stores and queries NetObjectDowntime records for an entity given by string ID and entity type.
 * Queries take either a start time alone or a start and end time. Inserts accept one item or a
 * batch.
 */
using ValteMex.Orion.Core.Common.Models;
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.DALs;

public interface INetObjectDowntimeDAL
{
	void Insert(NetObjectDowntime item);

	void Insert(IEnumerable<NetObjectDowntime> items);

	IEnumerable<NetObjectDowntime> GetNetObjectDowntime(string entityId, DateTime startDateTime, string entityType);

	IEnumerable<NetObjectDowntime> GetNetObjectDowntime(string entityId, DateTime startDateTime, DateTime finalDateTime, string entityType);

	/// <summary>
	/// Also removes all ancestors downtimes
	/// </summary>
	void DeleteDowntimeObjects(string entityId, string entityType);
}
