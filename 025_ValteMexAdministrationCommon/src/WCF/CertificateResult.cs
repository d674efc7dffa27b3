/*
 * WCF data contract pairing a key with an array of result strings.
 */
using System.Runtime.Serialization;

namespace ValteMex.Administration.Common.WCF
{
	[DataContract]
	public class CertificateResult
	{
		[DataMember]
		public string Key { get; set; }

		[DataMember]
		public string[] Result { get; set; }
	}
}
