using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Discovery
{
	/// <summary> How a module's old one-time discovery job result logs are removed: from which folders, by which file name patterns, past which age (module config RemoveOldJobResults). </summary>
	[DataContract(Name = "RemoveOldOnetimeJobResultsInfo", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class RemoveOldOnetimeJobResultsInfo
	{
		[DataMember]
		public TimeSpan MaxLogFileAge { get; set; }

		[DataMember]
		public string[] LogFileNamePattern { get; set; }

		[DataMember]
		public List<string> LogFilesPaths { get; set; } = new List<string>();

		public void AddLogFilesPath(string path)
		{
			LogFilesPaths.Add(path);
		}
	}
}
