using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.Orion.Collector.Plugins.Pollers
{
	/// <summary>
	/// One poller of a job: its assignment, its settings and the key (SettingID) of the node
	/// settings and credential it polls with in the job description.
	/// </summary>
	[Serializable]
	[DataContract(Name = "PollerConfiguration", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	public class PollerConfiguration
	{
		[DataMember]
		public PollerAssignment Assignment { get; set; }

		[DataMember]
		public PollerSettingsBase Settings { get; set; }

		[DataMember]
		public int SettingID { get; set; }
	}

	/// <summary>
	/// One poller's result in a job result: the assignment it answers, its outcome and the result
	/// with the name of its type, which selects the preprocessor.
	/// </summary>
	[Serializable]
	[DataContract(Name = "PollerResultWrapper", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	public class PollerResultWrapper
	{
		[DataMember]
		public PollerAssignment PollerAssignment { get; set; }

		[DataMember]
		public PollerResultBase PollerResult { get; set; }

		[DataMember]
		public string ResultType { get; set; }

		[DataMember]
		public ResultState Outcome { get; set; }

		public override string ToString()
		{
			return string.Format("{0} {1}: {2} {3}", PollerAssignment, Outcome, ResultType,
				PollerResult == null || PollerResult.Error == null ? string.Empty : PollerResult.Error.ToString());
		}
	}
}
