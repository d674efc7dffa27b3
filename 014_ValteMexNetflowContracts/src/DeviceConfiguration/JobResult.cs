/*
 * Base result for device configuration jobs, carrying a serialized error code and a warnings
 * dictionary; Success is derived from ErrorCode and not stored.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using ValteMex.Netflow.Contracts.Serialization;

namespace ValteMex.Netflow.Contracts.DeviceConfiguration
{
	[DataContract(Name = "JobResult", Namespace = "http://schema.example/2009/07/NTA")]
	public class JobResult
    {
		[DataMember(Order = 1, Name = "ErrorCode", IsRequired = true)]
		public ErrorCode ErrorCode { get; set; }

		[DataMember(Order = 2, Name = "Warnings", IsRequired = true)]
		public SerializableDictionary<WarningCode, object> Warnings { get; set; }

		/// <summary>
		/// Not a DataMember either, so both serializers skip it and receivers recompute it from
		/// ErrorCode.
		/// </summary>
		[XmlIgnore]
		public bool Success
		{
			get { return ErrorCode == ErrorCode.Success || ErrorCode == ErrorCode.SuccessWithWarning; }
		}
    }
}
