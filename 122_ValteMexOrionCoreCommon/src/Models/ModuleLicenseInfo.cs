using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
	/// <summary>
	/// License state of one installed module, as the business layer reports it.
	/// </summary>
	[Serializable]
	[DataContract(Name = "ModuleLicenseInfo", Namespace = "http://schemas.valtemex.com/2008/Core")]
	public class ModuleLicenseInfo
	{
		[DataMember]
		public string ModuleName { get; set; }

		[DataMember]
		public string LicenseName { get; set; }

		[DataMember]
		public string DisplayName { get; set; }

		[DataMember]
		public string Version { get; set; }

		[DataMember]
		public int DaysRemaining { get; set; }

		[DataMember]
		public bool IsEval { get; set; }

		[DataMember]
		public bool IsRC { get; set; }

		[DataMember]
		public bool IsScalable { get; set; }

		[DataMember]
		public bool IsExpired { get; set; }

		[DataMember]
		public bool IsSubscription { get; set; }

		[DataMember]
		public string ActivationKey { get; set; }

		[DataMember]
		public DateTime MaintenanceExpiration { get; set; }

		[DataMember]
		public DateTime Expiration { get; set; }
	}
}
