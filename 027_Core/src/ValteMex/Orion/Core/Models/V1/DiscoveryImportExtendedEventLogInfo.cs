/*
 * Data contract reporting whether a discovery import failed and which elements exceeded license
 * limits.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.V1
{
	[DataContract(Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class DiscoveryImportExtendedEventLogInfo
	{
		/// <summary>
		/// A list of pairs, so duplicate keys can appear; it stays null until set.
		/// </summary>
		[DataMember]
		public List<KeyValuePair<string, int>> ElementsExceededLicenseLimit { get; set; }

		[DataMember]
		public bool IsDiscoveryImportFailed { get; set; }
	}
}
