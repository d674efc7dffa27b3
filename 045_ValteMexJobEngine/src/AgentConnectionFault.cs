/*
 * Memberless data contract type, marked for both data contract and binary serialization.
 */
using System.Runtime.Serialization;
using System.ServiceModel;

namespace ValteMex.JobEngine
{
	[DataContract(Name="AgentConnectionFault", Namespace="http://schemas.valtemex.com/2007/10/jobengine")]
	[System.Serializable]
	public class AgentConnectionFault
	{
	}
}
