using System;
using JetBrains.Annotations;

namespace ValteMex.Database.Entities.Contracts.Attributes
{
	/// <summary>
	/// Marks the property as to-be-created in the database.
	/// <para />
	/// This property is called key, and acts in near-identical way as key in DB itself - adds the column to the table as key and then uses it in other code eg. for being part of a PK, MERGEs etc.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	[PublicAPI]
	public class DbEntityKeyColumnAttribute : Attribute
	{
		/// <summary>
		/// Sets the column type manually, when not set, the type is inferred by the type of the property.
		/// </summary>
		public string ColumnType { get; set; }
	}
}
