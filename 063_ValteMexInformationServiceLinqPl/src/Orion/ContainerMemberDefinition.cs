using System;
using System.Collections.Generic;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion {
	/// <summary>
	/// ContainerMemberDefinition: A container is defined by one or more member definitions. This entity defines the associated properties of those memberdefinitions.
	/// SWIS Name: Orion.ContainerMemberDefinition
	/// </summary>
	[EntityAttribute("Orion.ContainerMemberDefinition")]
	public class ContainerMemberDefinition : ValteMex.InformationService.Linq.Plugins.Core.System.Entity, ISwisEntity {

		/// <summary>
		/// Maps property names to columns of the dbo.ContainerMemberDefinitions table rather than
		/// an Orion path. DefinitionID maps to the ContainerMemberDefinitionID column, and both
		/// DisplayName and Name map to the Name column.
		/// </summary>
		public ContainerMemberDefinition() {
			propertyMapping = new Dictionary<string,string> { 
				 { "ContainerID", "dbo.ContainerMemberDefinitions.ContainerID" }
				,{ "Definition", "dbo.ContainerMemberDefinitions.Definition" }
				,{ "DefinitionID", "dbo.ContainerMemberDefinitions.ContainerMemberDefinitionID" }
				,{ "DisplayName", "dbo.ContainerMemberDefinitions.Name" }
				,{ "Entity", "dbo.ContainerMemberDefinitions.Entity" }
				,{ "Expression", "dbo.ContainerMemberDefinitions.Expression" }
				,{ "FromClause", "dbo.ContainerMemberDefinitions.FromClause" }
				,{ "Name", "dbo.ContainerMemberDefinitions.Name" }
			};
		}

		/// <summary>
		/// ContainerID is not marked as a key here. DefinitionID below is the only key of this
		/// entity.
		/// </summary>
		private int? _ContainerID;
		[PropertyAttribute("ContainerID")]
		public int? ContainerID {
			get { return _ContainerID; }
			set { base.SetValue("ContainerID", value); _ContainerID = value; }
		}

		private string _Definition;
		[PropertyAttribute("Definition")]
		public string Definition {
			get { return _Definition; }
			set { base.SetValue("Definition", value); _Definition = value; }
		}

		/// <summary>
		/// This is the key property, but its column is named ContainerMemberDefinitionID.
		/// </summary>
		private int? _DefinitionID;
		[PropertyAttribute("DefinitionID", Key=true)]
		public int? DefinitionID {
			get { return _DefinitionID; }
			set { base.SetValue("DefinitionID", value); _DefinitionID = value; }
		}

		private string _Entity;
		[PropertyAttribute("Entity")]
		public string Entity {
			get { return _Entity; }
			set { base.SetValue("Entity", value); _Entity = value; }
		}

		private string _Expression;
		[PropertyAttribute("Expression")]
		public string Expression {
			get { return _Expression; }
			set { base.SetValue("Expression", value); _Expression = value; }
		}

		private string _FromClause;
		[PropertyAttribute("FromClause")]
		public string FromClause {
			get { return _FromClause; }
			set { base.SetValue("FromClause", value); _FromClause = value; }
		}

		private string _Name;
		[PropertyAttribute("Name")]
		public string Name {
			get { return _Name; }
			set { base.SetValue("Name", value); _Name = value; }
		}



		/// <summary>
		/// GetFirstNMembers
		/// </summary>
		public static T GetFirstNMembers<T>(SwisContext db, params object[] parameters) {
			return Invoke<T>(db, "Orion.ContainerMemberDefinition", "GetFirstNMembers", parameters);
		}

		public static void GetFirstNMembers(SwisContext db, params object[] parameters) {
			Invoke<object>(db, "Orion.ContainerMemberDefinition", "GetFirstNMembers", parameters);
		}

		/// <summary>
		/// GetMembers
		/// </summary>
		public static T GetMembers<T>(SwisContext db, params object[] parameters) {
			return Invoke<T>(db, "Orion.ContainerMemberDefinition", "GetMembers", parameters);
		}

		public static void GetMembers(SwisContext db, params object[] parameters) {
			Invoke<object>(db, "Orion.ContainerMemberDefinition", "GetMembers", parameters);
		}

		/// <summary>
		/// Creates the specified record.
		/// </summary>
		/// <param name="db">The database context.</param>
		/// <param name="entityToCreate">The entity to be created.</param>
		/// <returns>The created entity. Auto-assigned properties are populated.</returns>
		/// <remarks>
		/// Database generated columns like Primary Keys are 
		/// returned in a property named "Identity".
		/// </remarks>
		public static ContainerMemberDefinition Create(SwisContext db, ContainerMemberDefinition entityToCreate) {
			return Create<ContainerMemberDefinition>(db, "Orion.ContainerMemberDefinition", entityToCreate);
		}

		/// <summary>
		/// Creates a record using the current property values.
		/// </summary>
		/// <param name="db">The database context.</param>
		/// <returns>The created entity with auto-assigned properties populated.</returns>
		/// <remarks>
		/// Database generated columns like Primary Keys are 
		/// returned in a property named "Identity".
		/// </remarks>
		public ContainerMemberDefinition Create(SwisContext db) {
			return Create<ContainerMemberDefinition>(db, "Orion.ContainerMemberDefinition", this);
		}

		/// <summary>
		/// Reads the specified record using the Uri.
		/// </summary>
		/// <param name="db">The database context.</param>
		/// <param name="Uri">The Uri of the record to read.</param>
		/// <returns>The ContainerMemberDefinition entity.</returns>
		public static ContainerMemberDefinition Read(SwisContext db, string Uri) {
			return Read<ContainerMemberDefinition>(db, Uri);
		}

		/// <summary>
		/// Reads this instance data using the Uri.
		/// </summary>
		/// <param name="db">The database context.</param>
		/// <returns>The ContainerMemberDefinition entity.</returns>
		public ContainerMemberDefinition Read(SwisContext db) {
			return Read<ContainerMemberDefinition>(db, Uri);
		}

		/// <summary>
		/// Updates the specified entity.
		/// </summary>
		/// <param name="db">The database context.</param>
		/// <param name="entityToUpdate">The entity record to be updated.</param>
		/// <param name="propertySet">The entity properties to be updated.</param>
		public static void Update(SwisContext db, ContainerMemberDefinition entityToUpdate, string[] propertySet = null) {
			Update(db, (object)entityToUpdate, propertySet: propertySet);
		}

		/// <summary>
		/// Updates this instance using the current entity property values.
		/// </summary>
		/// <param name="db">The database context.</param>
		/// <param name="propertySet">The entity properties to be updated.</param>
		public void Update(SwisContext db, string[] propertySet = null) {
			Update(db, (object)this, propertySet: propertySet);
		}

		/// <summary>
		/// Deletes the specified record by Uri.
		/// </summary>
		/// <param name="db">The database context.</param>
		/// <param name="entityToDelete">The entity record to be deleted.</param>
		public static void Delete(SwisContext db, ContainerMemberDefinition entityToDelete) {
			Delete(db, (object)entityToDelete);
		}

		/// <summary>
		/// The array is cast to object[] so the base BulkDelete handles it rather than this
		/// overload.
		/// </summary>
		public static void BulkDelete(SwisContext db, ContainerMemberDefinition[] entitiesToDelete) {
			BulkDelete(db, (object[])entitiesToDelete);
		}


		/// <summary>
		/// Deletes this instance using the Uri.
		/// </summary>
		/// <param name="db">The database context.</param>
		public void Delete(SwisContext db) {
			Delete(db, (object)this);
		}

	}
}
