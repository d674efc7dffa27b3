using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Limitations
{
	[DataContract(Name = "ExpandedLimitation", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class ExpandedLimitation
	{
		[DataMember]
		public int LimitationID { get; set; }

		[DataMember]
		public string TableName { get; set; }

		[DataMember]
		public int LimitationTypeID { get; set; }

		[DataMember]
		public string Definition { get; set; }

		[DataMember]
		public string WhereClause { get; set; }

		[DataMember]
		public int OwnerEntityID { get; set; }

		[DataMember]
		public string OwnerEntityType { get; set; }
	}
}
