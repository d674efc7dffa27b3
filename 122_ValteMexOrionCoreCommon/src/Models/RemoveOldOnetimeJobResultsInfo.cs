using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
	/// <summary>
	/// A module's RemoveOldJobResults section: the folders that its one-time jobs write log files
	/// to, the file name patterns of those logs and how old a log may grow before it is removed.
	/// </summary>
	[Serializable]
	[DataContract(Name = "RemoveOldOnetimeJobResultsInfo", Namespace = "http://schemas.valtemex.com/2008/Core")]
	public class RemoveOldOnetimeJobResultsInfo
	{
		[DataMember]
		private List<string> logFilesPaths = new List<string>();

		[DataMember]
		public TimeSpan MaxLogFileAge { get; set; }

		[DataMember]
		public string[] LogFileNamePattern { get; set; }

		/// <summary>
		/// A blank path is not kept.
		/// </summary>
		public void AddLogFilesPath(string path)
		{
			if (!string.IsNullOrWhiteSpace(path))
				logFilesPaths.Add(path);
		}
	}
}
