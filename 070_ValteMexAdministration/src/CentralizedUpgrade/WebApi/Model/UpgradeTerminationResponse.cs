/*
 * Data contract carrying one flag, serialized as isConnectionSuccessful, that reports whether a
 * connection succeeded.
 */
using System.Runtime.Serialization;

namespace ValteMex.Administration.CentralizedUpgrade.WebApi.Model
{
	[DataContract]
	public class UpgradeTerminationResponse
	{
		[DataMember(Name = "isConnectionSuccessful")]
		public bool IsConnectionSuccessful { get; set; }
	}
}
