/*
 * Serializable data contract summarizing one job for display: its id and texts, plus lists of its
 * actions' and schedules' display names.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
	[Serializable]
	[DataContract(Name = "JobData", Namespace = "http://schemas.valtemex.com/2008/Core")]
	public class JobData
	{
		[DataMember]
		public int JobId { get; set; }

		[DataMember]
		public string JobDisplayName { get; set; }

		[DataMember]
		public string JobDescription { get; set; }

		[DataMember]
		public List<string> ActionsDisplayName { get; set; }

		[DataMember]
		public List<string> SchedulesDisplayName { get; set; }
	}
}
