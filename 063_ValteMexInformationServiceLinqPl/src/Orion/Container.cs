using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion {
	/// <summary>
	/// Container: This entity describes the properties of an Orion Container. An Orion Container contains one or more Orion Elements. It provides the ability to check for failures and faults in any of its Orion Elements.
	/// SWIS Name: Orion.Container
	/// </summary>
	[EntityAttribute("Orion.Container")]
	public class Container : ValteMex.InformationService.Linq.Plugins.Core.System.ManagedEntity, ISwisEntity {

		/// <summary>
		/// Maps each property name to its qualified column in Orion.Container. DisplayName and Name
		/// both map to Orion.Container.Name, so they read and write the same column.
		/// </summary>
		public Container() {
			propertyMapping = new Dictionary<string,string> { 
				 { "ContainerID", "Orion.Container.ContainerID" }
				,{ "Description", "Orion.Container.Description" }
				,{ "DetailsUrl", "Orion.Container.DetailsUrl" }
				,{ "DisplayName", "Orion.Container.Name" }
				,{ "Frequency", "Orion.Container.Frequency" }
				,{ "IsDeleted", "Orion.Container.IsDeleted" }
				,{ "LastChanged", "Orion.Container.LastChanged" }
				,{ "Name", "Orion.Container.Name" }
				,{ "Owner", "Orion.Container.Owner" }
				,{ "PollingEnabled", "Orion.Container.PollingEnabled" }
				,{ "RollupType", "Orion.Container.RollupType" }
				,{ "Status", "Orion.Container.Status" }
				,{ "StatusCalculator", "Orion.Container.StatusCalculator" }
				,{ "StatusDescription", "Orion.Container.StatusDescription" }
				,{ "StatusLED", "Orion.Container.StatusLED" }
			};
		}

		/// <summary>
		/// The key for this entity. Each setter calls SetValue before storing the field, so the
		/// base class sees every assignment, including setting a value equal to the current one.
		/// </summary>
		private int? _ContainerID;
		[PropertyAttribute("ContainerID", Key=true)]
		public int? ContainerID {
			get { return _ContainerID; }
			set { base.SetValue("ContainerID", value); _ContainerID = value; }
		}

		private string _DetailsUrl;
		[PropertyAttribute("DetailsUrl")]
		public string DetailsUrl {
			get { return _DetailsUrl; }
			set { base.SetValue("DetailsUrl", value); _DetailsUrl = value; }
		}

		private int? _Frequency;
		[PropertyAttribute("Frequency")]
		public int? Frequency {
			get { return _Frequency; }
			set { base.SetValue("Frequency", value); _Frequency = value; }
		}

		private bool? _IsDeleted;
		[PropertyAttribute("IsDeleted")]
		public bool? IsDeleted {
			get { return _IsDeleted; }
			set { base.SetValue("IsDeleted", value); _IsDeleted = value; }
		}

		private DateTime? _LastChanged;
		[PropertyAttribute("LastChanged")]
		public DateTime? LastChanged {
			get { return _LastChanged; }
			set { base.SetValue("LastChanged", value); _LastChanged = value; }
		}

		private string _Name;
		[PropertyAttribute("Name")]
		public string Name {
			get { return _Name; }
			set { base.SetValue("Name", value); _Name = value; }
		}

		private string _Owner;
		[PropertyAttribute("Owner")]
		public string Owner {
			get { return _Owner; }
			set { base.SetValue("Owner", value); _Owner = value; }
		}

		private bool? _PollingEnabled;
		[PropertyAttribute("PollingEnabled")]
		public bool? PollingEnabled {
			get { return _PollingEnabled; }
			set { base.SetValue("PollingEnabled", value); _PollingEnabled = value; }
		}

		private string _RollupType;
		[PropertyAttribute("RollupType")]
		public string RollupType {
			get { return _RollupType; }
			set { base.SetValue("RollupType", value); _RollupType = value; }
		}

		private short? _StatusCalculator;
		[PropertyAttribute("StatusCalculator")]
		public short? StatusCalculator {
			get { return _StatusCalculator; }
			set { base.SetValue("StatusCalculator", value); _StatusCalculator = value; }
		}

		/// <summary>
		/// UnManageFrom and UnManageUntil are typed DateTime? here and have no entry in the property
		/// mapping above, unlike the other stored properties.
		/// </summary>
		private DateTime? _UnManageFrom;
		[PropertyAttribute("UnManageFrom")]
		public DateTime? UnManageFrom {
			get { return _UnManageFrom; }
			set { base.SetValue("UnManageFrom", value); _UnManageFrom = value; }
		}

		private DateTime? _UnManageUntil;
		[PropertyAttribute("UnManageUntil")]
		public DateTime? UnManageUntil {
			get { return _UnManageUntil; }
			set { base.SetValue("UnManageUntil", value); _UnManageUntil = value; }
		}

		/// <summary>
		/// The single navigation value is only assigned from outside. It stays separate from the
		/// list that GetContainerStatus fills.
		/// </summary>
		[PropertyAttribute("ContainerStatus", NavigationProperty=true)]
		public ContainerStatus ContainerStatus { get; set; }

		/// <summary>
		/// Holds the last result of GetContainerStatus as plain objects. It stays null until that
		/// method runs, so the Associated property returns null rather than an empty list before
		/// any load.
		/// </summary>
		private List<object> _ContainerStatus;
		[PropertyAttribute("AssociatedContainerStatus", NavigationPropertyCollection=true)]
		public List<ContainerStatus> AssociatedContainerStatus {
			get {
				// Each read casts the stored list again and builds a new list. Changing the
				// returned list does not change the cached one.
				var castResult = CastCollection<ContainerStatus>(_ContainerStatus);
				if (castResult != null) {
					return castResult.ToList();
				}
				return null;
			}
		}

		/// <summary>
		/// Use this method to retrieve a list of associated Orion.ContainerStatus elements.
		/// </summary>
		public List<ContainerStatus> GetContainerStatus(SwisContext ctx) {
			// Both checks run before any query. A record with no Uri cannot be matched against
			// related rows, so it is rejected with the parameter name "Uri".
			if (ctx == null) {
				throw new ArgumentNullException("ctx");
			}
			if (string.IsNullOrEmpty(Uri)) {
				throw new ArgumentNullException("Uri");
			}
			// ToList runs the query right away, so the cache below is a snapshot. A later call
			// queries again and replaces the cache, and an empty result caches an empty list, not
			// null.
			var entities = ctx.Entity<ContainerStatus>()
							  .Where(p => p.Container.Uri == this.Uri)
							  .ToList();
			_ContainerStatus = CastCollection<object>(entities);
			return entities;
		}

		[PropertyAttribute("CustomProperties", NavigationProperty=true)]
		public GroupCustomProperties CustomProperties { get; set; }

		private List<object> _CustomProperties;
		[PropertyAttribute("AssociatedCustomProperties", NavigationPropertyCollection=true)]
		public List<GroupCustomProperties> AssociatedCustomProperties {
			get {
				var castResult = CastCollection<GroupCustomProperties>(_CustomProperties);
				if (castResult != null) {
					return castResult.ToList();
				}
				return null;
			}
		}

		/// <summary>
		/// Use this method to retrieve a list of associated Orion.GroupCustomProperties elements.
		/// </summary>
		public List<GroupCustomProperties> GetCustomProperties(SwisContext ctx) {
			if (ctx == null) {
				throw new ArgumentNullException("ctx");
			}
			if (string.IsNullOrEmpty(Uri)) {
				throw new ArgumentNullException("Uri");
			}
			// Custom properties link back through their Group navigation, not Container, so the
			// filter compares p.Group.Uri with this record's Uri.
			var entities = ctx.Entity<GroupCustomProperties>()
							  .Where(p => p.Group.Uri == this.Uri)
							  .ToList();
			_CustomProperties = CastCollection<object>(entities);
			return entities;
		}

		[PropertyAttribute("MemberSnapshots", NavigationProperty=true)]
		public ContainerMemberSnapshots MemberSnapshots { get; set; }

		private List<object> _MemberSnapshots;
		[PropertyAttribute("AssociatedMemberSnapshots", NavigationPropertyCollection=true)]
		public List<ContainerMemberSnapshots> AssociatedMemberSnapshots {
			get {
				var castResult = CastCollection<ContainerMemberSnapshots>(_MemberSnapshots);
				if (castResult != null) {
					return castResult.ToList();
				}
				return null;
			}
		}

		/// <summary>
		/// Use this method to retrieve a list of associated Orion.ContainerMemberSnapshots elements.
		/// </summary>
		public List<ContainerMemberSnapshots> GetMemberSnapshots(SwisContext ctx) {
			if (ctx == null) {
				throw new ArgumentNullException("ctx");
			}
			if (string.IsNullOrEmpty(Uri)) {
				throw new ArgumentNullException("Uri");
			}
			// Same pattern as GetContainerStatus: query by this Uri, cache the result, and return
			// the typed list.
			var entities = ctx.Entity<ContainerMemberSnapshots>()
							  .Where(p => p.Container.Uri == this.Uri)
							  .ToList();
			_MemberSnapshots = CastCollection<object>(entities);
			return entities;
		}

		[PropertyAttribute("Members", NavigationProperty=true)]
		public ContainerMembers Members { get; set; }

		private List<object> _Members;
		[PropertyAttribute("AssociatedMembers", NavigationPropertyCollection=true)]
		public List<ContainerMembers> AssociatedMembers {
			get {
				var castResult = CastCollection<ContainerMembers>(_Members);
				if (castResult != null) {
					return castResult.ToList();
				}
				return null;
			}
		}

		/// <summary>
		/// Use this method to retrieve a list of associated Orion.ContainerMembers elements.
		/// </summary>
		public List<ContainerMembers> GetMembers(SwisContext ctx) {
			if (ctx == null) {
				throw new ArgumentNullException("ctx");
			}
			if (string.IsNullOrEmpty(Uri)) {
				throw new ArgumentNullException("Uri");
			}
			// Loads the member rows whose Container navigation points at this record. A container
			// with no members gives an empty list.
			var entities = ctx.Entity<ContainerMembers>()
							  .Where(p => p.Container.Uri == this.Uri)
							  .ToList();
			_Members = CastCollection<object>(entities);
			return entities;
		}

		[PropertyAttribute("StatusCalculators", NavigationProperty=true)]
		public StatusCalculators StatusCalculators { get; set; }

		private List<object> _StatusCalculators;
		[PropertyAttribute("AssociatedStatusCalculators", NavigationPropertyCollection=true)]
		public List<StatusCalculators> AssociatedStatusCalculators {
			get {
				var castResult = CastCollection<StatusCalculators>(_StatusCalculators);
				if (castResult != null) {
					return castResult.ToList();
				}
				return null;
			}
		}

		/// <summary>
		/// Use this method to retrieve a list of associated Orion.StatusCalculators elements.
		/// </summary>
		public List<StatusCalculators> GetStatusCalculators(SwisContext ctx) {
			if (ctx == null) {
				throw new ArgumentNullException("ctx");
			}
			if (string.IsNullOrEmpty(Uri)) {
				throw new ArgumentNullException("Uri");
			}
			// Loads status calculators whose Container navigation matches this Uri and replaces
			// the cached list.
			var entities = ctx.Entity<StatusCalculators>()
							  .Where(p => p.Container.Uri == this.Uri)
							  .ToList();
			_StatusCalculators = CastCollection<object>(entities);
			return entities;
		}



		/// <summary>
		/// AddDefinition
		/// </summary>
		public static T AddDefinition<T>(SwisContext db, params object[] parameters) {
			return Invoke<T>(db, "Orion.Container", "AddDefinition", parameters);
		}

		public static void AddDefinition(SwisContext db, params object[] parameters) {
			Invoke<object>(db, "Orion.Container", "AddDefinition", parameters);
		}

		/// <summary>
		/// AddDefinitions
		/// </summary>
		public static T AddDefinitions<T>(SwisContext db, params object[] parameters) {
			return Invoke<T>(db, "Orion.Container", "AddDefinitions", parameters);
		}

		public static void AddDefinitions(SwisContext db, params object[] parameters) {
			Invoke<object>(db, "Orion.Container", "AddDefinitions", parameters);
		}

		/// <summary>
		/// CreateContainer
		/// </summary>
		public static T CreateContainer<T>(SwisContext db, params object[] parameters) {
			return Invoke<T>(db, "Orion.Container", "CreateContainer", parameters);
		}

		public static void CreateContainer(SwisContext db, params object[] parameters) {
			Invoke<object>(db, "Orion.Container", "CreateContainer", parameters);
		}

		/// <summary>
		/// CreateContainerWithParent
		/// </summary>
		public static T CreateContainerWithParent<T>(SwisContext db, params object[] parameters) {
			return Invoke<T>(db, "Orion.Container", "CreateContainerWithParent", parameters);
		}

		public static void CreateContainerWithParent(SwisContext db, params object[] parameters) {
			Invoke<object>(db, "Orion.Container", "CreateContainerWithParent", parameters);
		}

		/// <summary>
		/// DeleteContainer
		/// </summary>
		public static T DeleteContainer<T>(SwisContext db, params object[] parameters) {
			return Invoke<T>(db, "Orion.Container", "DeleteContainer", parameters);
		}

		public static void DeleteContainer(SwisContext db, params object[] parameters) {
			Invoke<object>(db, "Orion.Container", "DeleteContainer", parameters);
		}

		/// <summary>
		/// DeleteDefinition
		/// </summary>
		public static T DeleteDefinition<T>(SwisContext db, params object[] parameters) {
			return Invoke<T>(db, "Orion.Container", "DeleteDefinition", parameters);
		}

		public static void DeleteDefinition(SwisContext db, params object[] parameters) {
			Invoke<object>(db, "Orion.Container", "DeleteDefinition", parameters);
		}

		/// <summary>
		/// DeleteDefinitions
		/// </summary>
		public static T DeleteDefinitions<T>(SwisContext db, params object[] parameters) {
			return Invoke<T>(db, "Orion.Container", "DeleteDefinitions", parameters);
		}

		public static void DeleteDefinitions(SwisContext db, params object[] parameters) {
			Invoke<object>(db, "Orion.Container", "DeleteDefinitions", parameters);
		}

		/// <summary>
		/// GetDefinitionFilterQuery
		/// </summary>
		public static T GetDefinitionFilterQuery<T>(SwisContext db, params object[] parameters) {
			return Invoke<T>(db, "Orion.Container", "GetDefinitionFilterQuery", parameters);
		}

		public static void GetDefinitionFilterQuery(SwisContext db, params object[] parameters) {
			Invoke<object>(db, "Orion.Container", "GetDefinitionFilterQuery", parameters);
		}

		/// <summary>
		/// SetDefinitions
		/// </summary>
		public static T SetDefinitions<T>(SwisContext db, params object[] parameters) {
			return Invoke<T>(db, "Orion.Container", "SetDefinitions", parameters);
		}

		public static void SetDefinitions(SwisContext db, params object[] parameters) {
			Invoke<object>(db, "Orion.Container", "SetDefinitions", parameters);
		}

		/// <summary>
		/// UpdateContainer
		/// </summary>
		public static T UpdateContainer<T>(SwisContext db, params object[] parameters) {
			return Invoke<T>(db, "Orion.Container", "UpdateContainer", parameters);
		}

		public static void UpdateContainer(SwisContext db, params object[] parameters) {
			Invoke<object>(db, "Orion.Container", "UpdateContainer", parameters);
		}

		/// <summary>
		/// UpdateDefinition
		/// </summary>
		public static T UpdateDefinition<T>(SwisContext db, params object[] parameters) {
			return Invoke<T>(db, "Orion.Container", "UpdateDefinition", parameters);
		}

		public static void UpdateDefinition(SwisContext db, params object[] parameters) {
			Invoke<object>(db, "Orion.Container", "UpdateDefinition", parameters);
		}

		/// <summary>
		/// Creates the specified record.
		/// </summary>
		/// <param name="db">The database context.</param>
		/// <param name="entityToCreate">The container to be created.</param>
		/// <returns>The created entity. Auto-assigned properties are populated.</returns>
		/// <remarks>
		/// Database generated columns like Primary Keys are 
		/// returned in a property named "Identity".
		/// </remarks>
		public static Container Create(SwisContext db, Container entityToCreate) {
			return Create<Container>(db, "Orion.Container", entityToCreate);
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
		public Container Create(SwisContext db) {
			return Create<Container>(db, "Orion.Container", this);
		}

		/// <summary>
		/// Reads the specified record using the Uri.
		/// </summary>
		/// <param name="db">The database context.</param>
		/// <param name="Uri">The Uri of the record to read.</param>
		/// <returns>The Container entity.</returns>
		public static Container Read(SwisContext db, string Uri) {
			return Read<Container>(db, Uri);
		}

		/// <summary>
		/// Reads this instance data using the Uri.
		/// </summary>
		/// <param name="db">The database context.</param>
		/// <returns>The Container entity.</returns>
		public Container Read(SwisContext db) {
			return Read<Container>(db, Uri);
		}

		/// <summary>
		/// Updates the specified entity.
		/// </summary>
		/// <param name="db">The database context.</param>
		/// <param name="entityToUpdate">The entity record to be updated.</param>
		/// <param name="propertySet">The entity properties to be updated.</param>
		public static void Update(SwisContext db, Container entityToUpdate, string[] propertySet = null) {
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
		public static void Delete(SwisContext db, Container entityToDelete) {
			Delete(db, (object)entityToDelete);
		}

		/// <summary>
		/// The array is cast to object[] so the base BulkDelete is chosen rather than this method.
		/// Arrays are covariant in C#, so the cast keeps the same array instance.
		/// </summary>
		public static void BulkDelete(SwisContext db, Container[] entitiesToDelete) {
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
