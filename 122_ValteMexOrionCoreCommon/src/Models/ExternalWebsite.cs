/*
 * Holds one external website's identifier, short title, full title and address as a data contract.
 * The private fields carry [DataMember], not the properties, so the fields' names are the
 * serialized member names.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
	[Serializable]
	[DataContract(Name = "ExternalWebsite", Namespace = "http://schemas.valtemex.com/2008/Core")]
	public class ExternalWebsite : IGetIdentifier<int>
	{
		[DataMember]
		private int id;

		[DataMember]
		private string shortTitle;

		[DataMember]
		private string fullTitle;

		[DataMember]
		private string url;

		public int ID
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public string ShortTitle
		{
			get
			{
				return shortTitle;
			}
			set
			{
				shortTitle = value;
			}
		}

		public string FullTitle
		{
			get
			{
				return fullTitle;
			}
			set
			{
				fullTitle = value;
			}
		}

		public string URL
		{
			get
			{
				return url;
			}
			set
			{
				url = value;
			}
		}
	}
}
