/*
 * Carries a traceroute outcome: success flag, hop count, error text and a per-hop list, where each
 * entry records the host name or address, the round-trip milliseconds and a Ttl value.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.Models
{
	[System.Serializable()]
	public class TracerouteResult
	{
		public bool IsSuccess { get; set; }
		public int HopCount { get; set; }
		public System.Collections.Generic.List<TraceRouteResultEntry> NodeList { get; set; }
		public string ErrorMessage { get; set; }
	}

	#region Trace route related classes

	public class TraceRouteResultEntry
	{
		public string HostNameOrIpAddress { get; set; }
		public long RoundTripTimeInMilliseconds { get; set; }
		public int Ttl { get; set; }
	}

	#endregion Trace route related classes
}
