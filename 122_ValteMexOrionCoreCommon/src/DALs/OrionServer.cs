/*
 * Holds one OrionServers row as settable properties; KeepAlive can be set only inside its own
 * assembly, as OrionServerDAL.InsertOrUpdate does after a save.
 */
using System;
using ValteMex.Orion.Core.Common.Enums;

namespace ValteMex.Orion.Core.Common.DALs
{
	public class OrionServer
	{
		public int? ID { get; set; }

		public string HostName { get; set; }

		public OrionServerType ServerType { get; set; }

		public string FQDN { get; set; }

		public string Version { get; set; }

		public DateTime? KeepAlive { get; internal set; }

		public bool UpdateKeepAlive { get; set; }
	}
}
