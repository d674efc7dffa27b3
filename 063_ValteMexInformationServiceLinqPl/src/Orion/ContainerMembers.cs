using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion {
	/// <summary>
	/// ContainerMembers: This entity describes properties of container members which can be Orion entities such as Orion Nodes or Virtual Machines, as well as child containers.
	/// SWIS Name: Orion.ContainerMembers
	/// </summary>
	[EntityAttribute("Orion.ContainerMembers")]
	public class ContainerMembers : ValteMex.InformationService.Linq.Plugins.Core.System.Entity, ISwisEntity {

		/// <summary>
		/// DisplayName and Name both map to Orion.ContainerMembers.DisplayName. DetailsUrl has no
		/// entry because it is a read-only property with no setter logic.
		/// </summary>
		public ContainerMembers() {
			propertyMapping = new Dictionary<string,string> { 
				 { "ContainerID", "Orion.ContainerMembers.ContainerID" }
				,{ "Description", "Orion.ContainerMembers.Description" }
				,{ "DisplayName", "Orion.ContainerMembers.DisplayName" }
				,{ "EntityDisplayName", "Orion.ContainerMembers.EntityDisplayName" }
				,{ "EntityDisplayNamePlural", "Orion.ContainerMembers.EntityDisplayNamePlural" }
				,{ "FullName", "Orion.ContainerMembers.FullName" }
				,{ "MemberAncestorDetailsUrls", "Orion.ContainerMembers.MemberAncestorDetailsUrls" }
				,{ "MemberAncestorDisplayNames", "Orion.ContainerMembers.MemberAncestorDisplayNames" }
				,{ "MemberEntityType", "Orion.ContainerMembers.MemberEntityType" }
				,{ "MemberPrimaryID", "Orion.ContainerMembers.MemberPrimaryID" }
				,{ "MemberUri", "Orion.ContainerMembers.MemberUri" }
				,{ "Name", "Orion.ContainerMembers.DisplayName" }
				,{ "Status", "Orion.ContainerMembers.Status" }
			};
		}

		/// <summary>
		/// One of three key properties. ContainerID, MemberEntityType and MemberPrimaryID together
		/// identify a membership row.
		/// </summary>
		private int? _ContainerID;
		[PropertyAttribute("ContainerID", Key=true)]
		public int? ContainerID {
			get { return _ContainerID; }
			set { base.SetValue("ContainerID", value); _ContainerID = value; }
		}

		/// <summary>
		/// Marked ReadOnly and uses an auto-property. Its setter does not call SetValue, so
		/// assigning it is not tracked like the other properties.
		/// </summary>
		[PropertyAttribute("DetailsUrl", ReadOnly=true)]
		public string DetailsUrl { get; set; }

		private string _EntityDisplayName;
		[PropertyAttribute("EntityDisplayName")]
		public string EntityDisplayName {
			get { return _EntityDisplayName; }
			set { base.SetValue("EntityDisplayName", value); _EntityDisplayName = value; }
		}

		private string _EntityDisplayNamePlural;
		[PropertyAttribute("EntityDisplayNamePlural")]
		public string EntityDisplayNamePlural {
			get { return _EntityDisplayNamePlural; }
			set { base.SetValue("EntityDisplayNamePlural", value); _EntityDisplayNamePlural = value; }
		}

		private string _FullName;
		[PropertyAttribute("FullName")]
		public string FullName {
			get { return _FullName; }
			set { base.SetValue("FullName", value); _FullName = value; }
		}

		private string[] _MemberAncestorDetailsUrls;
		[PropertyAttribute("MemberAncestorDetailsUrls")]
		public string[] MemberAncestorDetailsUrls {
			get { return _MemberAncestorDetailsUrls; }
			set { base.SetValue("MemberAncestorDetailsUrls", value); _MemberAncestorDetailsUrls = value; }
		}

		private string[] _MemberAncestorDisplayNames;
		[PropertyAttribute("MemberAncestorDisplayNames")]
		public string[] MemberAncestorDisplayNames {
			get { return _MemberAncestorDisplayNames; }
			set { base.SetValue("MemberAncestorDisplayNames", value); _MemberAncestorDisplayNames = value; }
		}

		private string _MemberEntityType;
		[PropertyAttribute("MemberEntityType", Key=true)]
		public string MemberEntityType {
			get { return _MemberEntityType; }
			set { base.SetValue("MemberEntityType", value); _MemberEntityType = value; }
		}

		/// <summary>
		/// MemberPrimaryID is a long, unlike the int container key, so member IDs can go beyond the
		/// int range.
		/// </summary>
		private long? _MemberPrimaryID;
		[PropertyAttribute("MemberPrimaryID", Key=true)]
		public long? MemberPrimaryID {
			get { return _MemberPrimaryID; }
			set { base.SetValue("MemberPrimaryID", value); _MemberPrimaryID = value; }
		}

		/// <summary>
		/// This field is typed System.Uri, not string like the base Uri used in the queries.
		/// </summary>
		private Uri _MemberUri;
		[PropertyAttribute("MemberUri")]
		public Uri MemberUri {
			get { return _MemberUri; }
			set { base.SetValue("MemberUri", value); _MemberUri = value; }
		}

		private string _Name;
		[PropertyAttribute("Name")]
		public string Name {
			get { return _Name; }
			set { base.SetValue("Name", value); _Name = value; }
		}

		private int? _Status;
		[PropertyAttribute("Status")]
		public int? Status {
			get { return _Status; }
			set { base.SetValue("Status", value); _Status = value; }
		}

		[PropertyAttribute("Container", NavigationProperty=true)]
		public Container Container { get; set; }

		/// <summary>
		/// The cache of GetContainer results is null until that method runs, and
		/// AssociatedContainer returns null until then.
		/// </summary>
		private List<object> _Container;
		[PropertyAttribute("AssociatedContainer", NavigationPropertyCollection=true)]
		public List<Container> AssociatedContainer {
			get {
				var castResult = CastCollection<Container>(_Container);
				if (castResult != null) {
					return castResult.ToList();
				}
				return null;
			}
		}

		/// <summary>
		/// Use this method to retrieve a list of associated Orion.Container elements.
		/// </summary>
		public List<Container> GetContainer(SwisContext ctx) {
			if (ctx == null) {
				throw new ArgumentNullException("ctx");
			}
			if (string.IsNullOrEmpty(Uri)) {
				throw new ArgumentNullException("Uri");
			}
			// Matches containers whose Members navigation has this row's Uri. For a single
			// membership row this is normally one container, but it is returned as a list.
			var entities = ctx.Entity<Container>()
							  .Where(p => p.Members.Uri == this.Uri)
							  .ToList();
			_Container = CastCollection<object>(entities);
			return entities;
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
		public static ContainerMembers Create(SwisContext db, ContainerMembers entityToCreate) {
			return Create<ContainerMembers>(db, "Orion.ContainerMembers", entityToCreate);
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
		public ContainerMembers Create(SwisContext db) {
			return Create<ContainerMembers>(db, "Orion.ContainerMembers", this);
		}

		/// <summary>
		/// Reads the specified record using the Uri.
		/// </summary>
		/// <param name="db">The database context.</param>
		/// <param name="Uri">The Uri of the record to read.</param>
		/// <returns>The ContainerMembers entity.</returns>
		public static ContainerMembers Read(SwisContext db, string Uri) {
			return Read<ContainerMembers>(db, Uri);
		}

		/// <summary>
		/// Reads this instance data using the Uri.
		/// </summary>
		/// <param name="db">The database context.</param>
		/// <returns>The ContainerMembers entity.</returns>
		public ContainerMembers Read(SwisContext db) {
			return Read<ContainerMembers>(db, Uri);
		}

		/// <summary>
		/// Updates the specified entity.
		/// </summary>
		/// <param name="db">The database context.</param>
		/// <param name="entityToUpdate">The entity record to be updated.</param>
		/// <param name="propertySet">The entity properties to be updated.</param>
		public static void Update(SwisContext db, ContainerMembers entityToUpdate, string[] propertySet = null) {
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
		public static void Delete(SwisContext db, ContainerMembers entityToDelete) {
			Delete(db, (object)entityToDelete);
		}

		public static void BulkDelete(SwisContext db, ContainerMembers[] entitiesToDelete) {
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
