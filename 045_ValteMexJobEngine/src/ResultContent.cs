/*
 * Kinds of content a result message carries. PartialResult (3) has the same bits as FinalResult |
 * Progress, and Heartbeat is 0, so HasFlag(Heartbeat) is true for every value.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
	[DataContract(Name = "ResultContent", Namespace = JobEngineConstants.ContractsNamespace2009)]
	[Flags]
	public enum ResultContent
	{
		[EnumMember(Value = "Heartbeat")]
		Heartbeat = 0,
		[EnumMember(Value = "FinalResult")]
		FinalResult = 1,
		[EnumMember(Value = "Progress")]
		Progress = 2,
		[EnumMember(Value = "PartialResult")]
		PartialResult = 3
	}
}
