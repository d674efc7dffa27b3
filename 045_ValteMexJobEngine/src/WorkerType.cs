/*
 * Two worker kinds, Native (zero, the default) and Custom, serialized by member name.
 */
using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
	[DataContract(Name="WorkerType", Namespace=JobEngineConstants.ContractsNamespace2007)]
	public enum WorkerType
	{
		[EnumMember]
		Native = 0,
		[EnumMember]
		Custom = 1
	}
}
