/*
 * Data contract describing a custom property usage: its name, label, help text and the entity
 * names it applies to, along with the known usage names.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
	[Serializable]
	[DataContract(Namespace = "http://schemas.valtemex.com/2008/Core", Name = "CustomPropertyUsage")]
	public class CustomPropertyUsage
	{
		/// <summary>
		/// Starts with an empty list so callers can add entities at once. DataContractSerializer
		/// does not run constructors, so deserialized instances hold whatever the message carries.
		/// </summary>
		public CustomPropertyUsage()
		{
			CompatibleEntitites = new List<string>();
		}

		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string Label { get; set; }

		[DataMember]
		public string HelpText { get; set; }

		[DataMember]
		public IList<string> CompatibleEntitites { get; set; }

		public const string IsForFilteringName = "IsForFiltering";
		public const string IsForGroupingName = "IsForGrouping";
		public const string IsForEntityDetailName = "IsForEntityDetail";
		public const string IsForAlertingName = "IsForAlerting";
		public const string IsForReportingName = "IsForReporting";

		/// <summary>
		/// Lists all five usage names, with entity detail first.
		/// </summary>
		public static string[] DefaultUsages = { IsForEntityDetailName, IsForFilteringName, IsForGroupingName, IsForAlertingName, IsForReportingName };
	}
}
