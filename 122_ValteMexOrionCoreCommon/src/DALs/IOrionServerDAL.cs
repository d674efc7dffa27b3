using ValteMex.Orion.Core.Common.Enums;
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.DALs;

public interface IOrionServerDAL
{
	/// <summary>
	/// This method is obsolete. Retrieve full OrionServer record by hostname.
	/// </summary>
	[Obsolete("Retrieve full OrionServer record by hostname.")]
	int GetOrionServerId(string hostName);

	/// <summary>
	/// This method is obsolete. Use UpdateKeepAlive property of OrionServer instance to ensure SWAKeeAlive column gets updated when object is persisted to the database. Use GetPrimaryOrionServer() to get information about main poller.
	/// </summary>
	[Obsolete("Use UpdateKeepAlive property of OrionServer instance to ensure SWAKeeAlive column gets updated when object is persisted to the database. Use GetPrimaryOrionServer() to get information about main poller.")]
	bool UpdateKeepAlive(string hostName, string version, out Tuple<string, string> mainPollerInfo);

	/// <summary>
	/// These are obsolete without error set, so they still compile but produce a warning.
	/// </summary>
	[Obsolete("Use InsertOrUpdate method with OrionServer instance.")]
	bool InsertIfNotExists(string hostName, OrionServerType serverType);

	Dictionary<int, string> GetOrionServerNames();

	/// <summary>
	/// This method is obsolete. Retrieve full OrionServer record by hostname.
	/// </summary>
	[Obsolete("Retrieve full OrionServer record by hostname.")]
	string GetVersion(string hostName);

	[Obsolete("Use InsertOrUpdate method with OrionServer instance.")]
	bool UpdateServerType(string hostName, OrionServerType serverType);

	OrionServer GetPrimaryOrionServer();

	OrionServer GetOrionServerByID(int id);

	OrionServer GetOrionServerByHostName(string hostName);

	/// <summary>
	/// Returns the stored OrionServer record.
	/// </summary>
	OrionServer InsertOrUpdate(OrionServer orionServer);
}
