using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Alerting
{
	/// <summary>
	/// Result info for one imported alert definition.
	/// </summary>
	[DataContract(Name = "CannedAlertImportResult")]
	public class CannedAlertImportResult
	{
		/// <summary>
		/// Unique id of imported alert (defId or importId).
		/// </summary>
		[DataMember(Name = "ImportId")]
		public string ImportId { get; set; }

		/// <summary>
		/// Name attribute.
		/// </summary>
		[DataMember(Name = "Name")]
		public string Name { get; set; }

		/// <summary>
		/// Alert description.
		/// </summary>
		[DataMember(Name = "Description")]
		public string Description { get; set; }

		/// <summary>
		/// Import status: Success/Failed or Skipped.
		/// </summary>
		[DataMember(Name = "Status")]
		public bool Status { get; set; }

		/// <summary>
		/// Object type of the imported alert.
		/// </summary>
		[DataMember(Name = "ObjectType")]
		public string ObjectType { get; set; }

		/// <summary>
		/// Parameterless constructor for data contract deserialization; it leaves the strings null.
		/// </summary>
		public CannedAlertImportResult()
		{
		}

		/// <summary>
		/// Null strings are turned into empty strings so consumers do not need null checks.
		/// </summary>
		public CannedAlertImportResult(string name, string description, bool status, string objectType)
		{
			Name = name ?? string.Empty;
			Description = description ?? string.Empty;
			Status = status;
			ObjectType = objectType ?? string.Empty;
		}
	}
}
