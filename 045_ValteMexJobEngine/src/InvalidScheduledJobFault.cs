/*
 * Memberless data contract type, also marked serializable for binary formatting.
 */
using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
	[DataContract(Name="InvalidScheduledJobFault", Namespace="http://schemas.valtemex.com/2008/03/jobengine")]
	[System.Serializable]
	public class InvalidScheduledJobFault
	{
	}
}
