using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.SharedCredentials
{
	/// <summary>
	/// Represents a credential.
	/// </summary>
	[Serializable]
	[DataContract(Name = "Credential", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	public abstract class Credential
	{
		/// <summary>
		/// Gets or sets the ID of credential
		/// </summary>
		[DataMember]
		public int? ID { get; set; }

		/// <summary>
		/// Gets or sets the name of the credential.
		/// </summary>
		[DataMember]
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets a description of the credential.
		/// </summary>
		[DataMember]
		public string Description { get; set; }

		/// <summary>
		/// Gets or sets a description of the credential owner.
		/// </summary>
		[DataMember]
		public string Owner { get; internal set; }

		/// <summary>
		/// Gets or sets the indicator of broken credentials
		/// True means that decryption failed and some properties may be null
		/// </summary>
		[DataMember]
		public bool IsBroken { get; internal set; }

		/// <summary>
		/// Sets ID to null
		/// </summary>
		public void SetIdToNull()
		{
			// Clearing the ID lets the same object be inserted again as a new record.
			ID = null;
		}

		/// <summary>
		/// Copies properties from source object to this one. Used in derived classes
		/// (in the C++ fashion with the assignment constructors)
		/// </summary>
		public void CopyFrom(Credential copySrc)
		{
            // Copies only the base fields. Each derived class copies its own fields after calling
            // this.
            ID = copySrc.ID;
			Name = copySrc.Name;
			Description = copySrc.Description;
			Owner = copySrc.Owner;
			IsBroken = copySrc.IsBroken;
		}

		/// <summary>
		/// Shows -1 for a missing ID and an empty string for null text. No secret fields are
		/// included.
		/// </summary>
		public override string ToString()
		{
			var empty = string.Empty;
			return string.Format("ID:{0},Name:{1},Description:{2},Owner:{3},IsBroken:{4}",
				ID == null ? -1 : ID.Value,
				Name ?? empty,
				Description ?? empty,
				Owner ?? empty,
				IsBroken
			);
		}
	}
}
