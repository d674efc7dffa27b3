using System;
using JetBrains.Annotations;

namespace ValteMex.Database.Entities.Contracts.Attributes
{
	/// <summary>
	/// Tells DM the class is an entity, that is, it adds a DB table.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	[PublicAPI]
	public class DbEntityAttribute : Attribute
	{
		/// <summary>
		/// Set the explicit name of the entity for DB.
		/// </summary>
		public string EntityName { get; set; }
	}
}
