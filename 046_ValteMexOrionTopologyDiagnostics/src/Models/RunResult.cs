/*
 * Body of the run endpoint's reply; ErrorDetails carries the exception message on ServerError.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.TopologyDiagnostics.WebApi.Models
{
	[Serializable]
	[DataContract]
	public class RunResult
	{
		[DataMember]
		public RunStatus Status { get; set; }

		[DataMember]
		public string ErrorDetails { get; set; }
	}
}
