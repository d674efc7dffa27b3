/*
 * Reports a backup's state as a data contract: its error code and message, progress, whether it is
 * running, its creation time and the affected files. The setters are internal, so only this
 * assembly fills them in.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Netflow.FastBit.Contract
{
	[DataContract]
	public class FastbitBackupTransaction
	{
		[DataMember]
		public int ErrorCode { get; internal set; }

		[DataMember]
		public string ErrorMessage { get; internal set; }

		[DataMember]
		public float Progress { get; internal set; }

		[DataMember]
		public bool Running { get; internal set; }

		[DataMember]
		public DateTime Created { get; internal set; }

		[DataMember]
		public string[] AffectedFiles { get; internal set; }
	}
}
