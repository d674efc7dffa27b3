using System.Linq;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion {
	/// <summary>A representation of the Orion.AuditingEvents SWIS entity.</summary>
	[EntityAttribute("Orion.AuditingEvents")]
	public partial class AuditingEvents : LogEntity, global::ValteMex.InformationService.Linq.ISwisEntity {
		public AuditingEvents() {
			// DisplayName and AuditEventMessage both map to dbo.AuditingEvents.AuditEventMessage,
			// and ObservationTimestamp and TimeLoggedUtc both map to TimeLoggedUtc. Each pair
			// therefore reads the same column, so renaming or removing one entry must keep its
			// partner consistent.
			this.propertyMapping = new global::System.Collections.Generic.Dictionary<string,string>(){
				{ "AccountID", "dbo.AuditingEvents.AccountID" },
				{ "ActionTypeID", "dbo.AuditingEvents.ActionTypeID" },
				{ "AuditEventID", "dbo.AuditingEvents.AuditEventID" },
				{ "AuditEventMessage", "dbo.AuditingEvents.AuditEventMessage" },
				{ "DisplayName", "dbo.AuditingEvents.AuditEventMessage" },
				{ "NetObjectID", "dbo.AuditingEvents.NetObjectID" },
				{ "NetObjectType", "dbo.AuditingEvents.NetObjectType" },
				{ "NetworkNode", "dbo.AuditingEvents.NetworkNode" },
				{ "ObservationTimestamp", "dbo.AuditingEvents.TimeLoggedUtc" },
				{ "TimeLoggedUtc", "dbo.AuditingEvents.TimeLoggedUtc" },
			};
		}
		/// <summary>Gets/sets the value of Orion.AuditingEvents.AccountID</summary>
		[PropertyAttribute("AccountID")]
		public string AccountID {
			get { return this._AccountID; }
			set {
				// SetValue runs before the backing field is written. If SetValue throws, the
				// property keeps its previous value.
				this.SetValue("AccountID", value);
				this._AccountID = value;
			}
		}
		private string _AccountID;
		/// <summary>Gets/sets the value of Orion.AuditingEvents.ActionTypeID</summary>
		[PropertyAttribute("ActionTypeID")]
		public global::System.Nullable<int> ActionTypeID {
			get { return this._ActionTypeID; }
			set {
				this.SetValue("ActionTypeID", value);
				this._ActionTypeID = value;
			}
		}
		private global::System.Nullable<int> _ActionTypeID;
		/// <summary>Gets/sets the value of Orion.AuditingEvents.AuditEventID</summary>
		[PropertyAttribute("AuditEventID", Key=true)]
		public global::System.Nullable<int> AuditEventID {
			get { return this._AuditEventID; }
			set {
				this.SetValue("AuditEventID", value);
				this._AuditEventID = value;
			}
		}
		private global::System.Nullable<int> _AuditEventID;
		/// <summary>Gets/sets the value of Orion.AuditingEvents.AuditEventMessage</summary>
		[PropertyAttribute("AuditEventMessage")]
		public string AuditEventMessage {
			get { return this._AuditEventMessage; }
			set {
				this.SetValue("AuditEventMessage", value);
				this._AuditEventMessage = value;
			}
		}
		private string _AuditEventMessage;
		/// <summary>Gets/sets the value of Orion.AuditingEvents.DetailsUrl</summary>
		[PropertyAttribute("DetailsUrl", ReadOnly=true)]
		public string DetailsUrl { get; set; }
		/// <summary>Gets/sets the value of Orion.AuditingEvents.DisplayName</summary>
		[PropertyAttribute("DisplayName")]
		public string DisplayName {
			get { return this._DisplayName; }
			set {
				this.SetValue("DisplayName", value);
				this._DisplayName = value;
			}
		}
		private string _DisplayName;
		/// <summary>Gets/sets the value of Orion.AuditingEvents.NetObjectID</summary>
		[PropertyAttribute("NetObjectID")]
		public global::System.Nullable<int> NetObjectID {
			get { return this._NetObjectID; }
			set {
				this.SetValue("NetObjectID", value);
				this._NetObjectID = value;
			}
		}
		private global::System.Nullable<int> _NetObjectID;
		/// <summary>Gets/sets the value of Orion.AuditingEvents.NetObjectType</summary>
		[PropertyAttribute("NetObjectType")]
		public string NetObjectType {
			get { return this._NetObjectType; }
			set {
				this.SetValue("NetObjectType", value);
				this._NetObjectType = value;
			}
		}
		private string _NetObjectType;
		/// <summary>Gets/sets the value of Orion.AuditingEvents.NetworkNode</summary>
		[PropertyAttribute("NetworkNode")]
		public global::System.Nullable<int> NetworkNode {
			get { return this._NetworkNode; }
			set {
				this.SetValue("NetworkNode", value);
				this._NetworkNode = value;
			}
		}
		private global::System.Nullable<int> _NetworkNode;
		/// <summary>Gets/sets the value of Orion.AuditingEvents.TimeLoggedUtc</summary>
		[PropertyAttribute("TimeLoggedUtc")]
		public global::System.Nullable<global::System.DateTime> TimeLoggedUtc {
			get { return this._TimeLoggedUtc; }
			set {
				this.SetValue("TimeLoggedUtc", value);
				this._TimeLoggedUtc = value;
			}
		}
		private global::System.Nullable<global::System.DateTime> _TimeLoggedUtc;
		/// <summary>Gets/sets the value of navigation property Orion.AuditingEvents.Account</summary>
		[PropertyAttribute("Account", NavigationProperty=true)]
		public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Accounts Account { get; set; }
		/// <summary>Gets/sets the value of navigation property collection Orion.AuditingEvents.AssociatedAccount</summary>
		[PropertyAttribute("AssociatedAccount", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Accounts> AssociatedAccount {
			get {
				// This stays null until GetAccount has run, so null means "not fetched" rather
				// than "no accounts". Each read builds a new list, so changing the returned list
				// never changes the cached set.
				global::System.Collections.Generic.IEnumerable<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Accounts> items = this.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Accounts>(this._Account);
				return items == null ? null : items.ToList();
			}
		}
		private global::System.Collections.Generic.List<object> _Account;
		/// <summary>
		/// Returns an eagerly-fetched set of items in the <see cref="ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingEvents.AssociatedAccount"/> collection navigation property.
		/// </summary>
		public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Accounts> GetAccount(SwisContext ctx) {
			// A null context is rejected before the Uri check, so callers see the "ctx" error
			// first when both are missing.
			if(ctx == null) {
				throw new global::System.ArgumentNullException("ctx");
			}
			// An empty Uri is reported as ArgumentNullException just like a null one. The lookup
			// filters on this.Uri, so it would match nothing useful without it.
			if(string.IsNullOrEmpty(this.Uri)) {
				throw new global::System.ArgumentNullException("Uri");
			}
			// ToList runs the query immediately, so the result is a snapshot at call time and
			// later server changes are not reflected.
			global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Accounts> items = ((global::System.Collections.Generic.IEnumerable<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Accounts>)ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Accounts>().Where(p => ((ValteMex.InformationService.Linq.Plugins.OLM.Orion.Accounts)p).AuditingEvents.Uri == this.Uri)).ToList<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Accounts>();
			// The previous cached set is replaced, never merged, so AssociatedAccount always shows
			// only the latest fetch.
			this._Account = this.CastCollection<object>(items);
			return items;
		}
		/// <summary>Gets/sets the value of navigation property Orion.AuditingEvents.Arguments</summary>
		[PropertyAttribute("Arguments", NavigationProperty=true)]
		public ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingArguments Arguments { get; set; }
		/// <summary>Gets/sets the value of navigation property collection Orion.AuditingEvents.AssociatedArguments</summary>
		[PropertyAttribute("AssociatedArguments", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingArguments> AssociatedArguments {
			get {
				// Null until GetArguments has run. Each read returns a fresh list copy.
				global::System.Collections.Generic.IEnumerable<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingArguments> items = this.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingArguments>(this._Arguments);
				return items == null ? null : items.ToList();
			}
		}
		private global::System.Collections.Generic.List<object> _Arguments;
		/// <summary>
		/// Returns an eagerly-fetched set of items in the <see cref="ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingEvents.AssociatedArguments"/> collection navigation property.
		/// </summary>
		public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingArguments> GetArguments(SwisContext ctx) {
			if(ctx == null) {
				throw new global::System.ArgumentNullException("ctx");
			}
			if(string.IsNullOrEmpty(this.Uri)) {
				throw new global::System.ArgumentNullException("Uri");
			}
			// The filter goes through the related entity's AuditingEvent property (singular),
			// unlike the Account and action-type lookups, which use AuditingEvents.
			global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingArguments> items = ((global::System.Collections.Generic.IEnumerable<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingArguments>)ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingArguments>().Where(p => ((ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingArguments)p).AuditingEvent.Uri == this.Uri)).ToList<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingArguments>();
			// Replaces any earlier cached arguments with this fetch.
			this._Arguments = this.CastCollection<object>(items);
			return items;
		}
		/// <summary>Gets/sets the value of navigation property Orion.AuditingEvents.AuditingActionType</summary>
		[PropertyAttribute("AuditingActionType", NavigationProperty=true)]
		public ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingActionTypes AuditingActionType { get; set; }
		/// <summary>Gets/sets the value of navigation property collection Orion.AuditingEvents.AssociatedAuditingActionType</summary>
		[PropertyAttribute("AssociatedAuditingActionType", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingActionTypes> AssociatedAuditingActionType {
			get {
				// Null until GetAuditingActionType has run. Each read returns a fresh list copy.
				global::System.Collections.Generic.IEnumerable<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingActionTypes> items = this.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingActionTypes>(this._AuditingActionType);
				return items == null ? null : items.ToList();
			}
		}
		private global::System.Collections.Generic.List<object> _AuditingActionType;
		/// <summary>
		/// Returns an eagerly-fetched set of items in the <see cref="ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingEvents.AssociatedAuditingActionType"/> collection navigation property.
		/// </summary>
		public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingActionTypes> GetAuditingActionType(SwisContext ctx) {
			if(ctx == null) {
				throw new global::System.ArgumentNullException("ctx");
			}
			if(string.IsNullOrEmpty(this.Uri)) {
				throw new global::System.ArgumentNullException("Uri");
			}
			// The query is materialised here, giving a point-in-time snapshot.
			global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingActionTypes> items = ((global::System.Collections.Generic.IEnumerable<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingActionTypes>)ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingActionTypes>().Where(p => ((ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingActionTypes)p).AuditingEvents.Uri == this.Uri)).ToList<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingActionTypes>();
			// Overwrites the cached action types that AssociatedAuditingActionType reads.
			this._AuditingActionType = this.CastCollection<object>(items);
			return items;
		}
		/// <summary>
		/// Creates a new instance in SWIS. The return value of the method is the newly created entity.
		/// </summary>
		/// <param name="db">the SwisContext instance to communicate with SWIS endpoints</param>
		/// <param name="entityToCreate">the entity to create, the instance to create from. This argument cannot be null.</param>
		/// <returns>The created entity.</returns>
		public new static ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingEvents Create(SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingEvents entityToCreate) {
			// The entity name passed here must match the EntityAttribute on this class. Otherwise
			// the create targets a different SWIS entity.
			return SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingEvents>(db, "Orion.AuditingEvents", entityToCreate);
		}
		/// <summary>
		/// Creates a new instance in SWIS on the instance provided as a method argument. The return value of the method is the newly created entity.
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>
		/// <returns>The created entity.</returns>
		public new ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingEvents Create(SwisContext db)  {
			// Uses this instance as the source. The created entity is returned separately, so
			// callers should use the return value.
			return SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingEvents>(db, "Orion.AuditingEvents", this);
		}
		/// <summary>Returns an instance fetched from SWIS.</summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>
		/// <param name="Uri">the value of the key property 'Uri' in Orion.AuditingEvents. This argument cannot be null or an empty string.</param>
		/// <returns>The encapsulated entity.</returns>
		public new static ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingEvents Read(SwisContext db, string Uri) {
			// The Uri is passed through unchecked here, so any validation of null or empty values
			// happens in SwisEntity.Read.
			return SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingEvents>(db, Uri);
		}
		/// <summary>
		/// Re-reads the values of this instance from SWIS. The instance will be updated inline.
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>	
		public new ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingEvents Read(SwisContext db)  {
			// Reads by this.Uri and returns what SwisEntity.Read yields. Use the return value,
			// since this method itself assigns nothing to this instance.
			return SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingEvents>(db, this.Uri);
		}
		/// <summary>
		/// Performs an update operation over the instance provided as the method argument. Only the properties listed in the third argument will be updated.
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>	
		/// <param name="entityToUpdate">the entity to update, the source instance of the update operation. This argument cannot be null.</param>
		/// <param name="propertySet">names of properties to be updated, their values will be taken from the entity to update. This argument can be null, which will result in no updates displayed on the entity.</param>
		public new static void Update(SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingEvents entityToUpdate, string[] propertySet = null) {
			// With a null propertySet, the update is forwarded as is, and the documented behaviour
			// is that nothing is updated.
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}
		/// <summary>
		/// Performs an update operation over of the properties provided as a method argument. 
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>	
		/// <param name="propertySet">names of properties to be updated, their values will be taken from this instance. This argument can be null, which will result in no updates.</param>
		public new void Update(SwisContext db, string[] propertySet = null)   {
			// Values come from this instance's current property values, which the setters have
			// already recorded through SetValue.
			SwisEntity.Update(db, this, propertySet);
		}
		/// <summary>
		/// Performs an delete operation over the instance provided as the method argument.
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>	
		/// <param name="entityToDelete">the entity to delete, the source instance of the delete operation. This argument cannot be null.</param>
		public new static void Delete(SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingEvents entityToDelete) {
			// The deletion is delegated entirely, so any handling of a null entity is left to
			// SwisEntity.Delete.
			SwisEntity.Delete(db, entityToDelete);
		}
		/// <summary>
		/// Deletes multiple items in SWIS.
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>	
		/// <param name="entitiesToDelete">an array of entities to be deleted. This argument cannot be null.</param>
		public new static void BulkDelete(SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingEvents[] entitiesToDelete) {
			// All entities are passed in one call. Handling of an empty array or duplicate entries
			// is left to SwisEntity.BulkDelete.
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}
		/// <summary>
		/// Performs a delete operation on this instance.
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>	
		public new void Delete(SwisContext db)   {
			// Deletes by this instance, which needs a usable Uri to identify the record.
			SwisEntity.Delete(db, this);
		}
	}

	/// <summary>A representation of the Orion.CiscoBuffers SWIS entity.</summary>
	[EntityAttribute("Orion.CiscoBuffers")]
	public partial class CiscoBuffers : ValteMex.InformationService.Linq.Plugins.OLM.System.StatisticsEntity, global::ValteMex.InformationService.Linq.ISwisEntity {
		public CiscoBuffers() {
			// ObservationTimestamp and DateTime both map to dbo.CiscoBuffers.DateTime, so they
			// always read the same column.
			this.propertyMapping = new global::System.Collections.Generic.Dictionary<string,string>(){
				{ "Archive", "dbo.CiscoBuffers.Archive" },
				{ "BufferBgMiss", "dbo.CiscoBuffers.BufferBgMiss" },
				{ "BufferHgMiss", "dbo.CiscoBuffers.BufferHgMiss" },
				{ "BufferLgMiss", "dbo.CiscoBuffers.BufferLgMiss" },
				{ "BufferMdMiss", "dbo.CiscoBuffers.BufferMdMiss" },
				{ "BufferNoMem", "dbo.CiscoBuffers.BufferNoMem" },
				{ "BufferSmMiss", "dbo.CiscoBuffers.BufferSmMiss" },
				{ "DateTime", "dbo.CiscoBuffers.DateTime" },
				{ "NodeID", "dbo.CiscoBuffers.NodeID" },
				{ "ObservationTimestamp", "dbo.CiscoBuffers.DateTime" },
				{ "Weight", "dbo.CiscoBuffers.Weight" },
			};
		}
		/// <summary>Gets/sets the value of Orion.CiscoBuffers.Archive</summary>
		[PropertyAttribute("Archive")]
		public global::System.Nullable<byte> Archive {
			get { return this._Archive; }
			set {
				// Archive is a nullable byte, so values are limited to 0 through 255.
				this.SetValue("Archive", value);
				this._Archive = value;
			}
		}
		private global::System.Nullable<byte> _Archive;
		/// <summary>Gets/sets the value of Orion.CiscoBuffers.BufferBgMiss</summary>
		[PropertyAttribute("BufferBgMiss")]
		public global::System.Nullable<int> BufferBgMiss {
			get { return this._BufferBgMiss; }
			set {
				// SetValue is called before the field is assigned, so a throwing SetValue leaves
				// the old value in place.
				this.SetValue("BufferBgMiss", value);
				this._BufferBgMiss = value;
			}
		}
		private global::System.Nullable<int> _BufferBgMiss;
		/// <summary>Gets/sets the value of Orion.CiscoBuffers.BufferHgMiss</summary>
		[PropertyAttribute("BufferHgMiss")]
		public global::System.Nullable<int> BufferHgMiss {
			get { return this._BufferHgMiss; }
			set {
				this.SetValue("BufferHgMiss", value);
				this._BufferHgMiss = value;
			}
		}
		private global::System.Nullable<int> _BufferHgMiss;
		/// <summary>Gets/sets the value of Orion.CiscoBuffers.BufferLgMiss</summary>
		[PropertyAttribute("BufferLgMiss")]
		public global::System.Nullable<int> BufferLgMiss {
			get { return this._BufferLgMiss; }
			set {
				this.SetValue("BufferLgMiss", value);
				this._BufferLgMiss = value;
			}
		}
		private global::System.Nullable<int> _BufferLgMiss;
		/// <summary>Gets/sets the value of Orion.CiscoBuffers.BufferMdMiss</summary>
		[PropertyAttribute("BufferMdMiss")]
		public global::System.Nullable<int> BufferMdMiss {
			get { return this._BufferMdMiss; }
			set {
				this.SetValue("BufferMdMiss", value);
				this._BufferMdMiss = value;
			}
		}
		private global::System.Nullable<int> _BufferMdMiss;
		/// <summary>Gets/sets the value of Orion.CiscoBuffers.BufferNoMem</summary>
		[PropertyAttribute("BufferNoMem")]
		public global::System.Nullable<int> BufferNoMem {
			get { return this._BufferNoMem; }
			set {
				this.SetValue("BufferNoMem", value);
				this._BufferNoMem = value;
			}
		}
		private global::System.Nullable<int> _BufferNoMem;
		/// <summary>Gets/sets the value of Orion.CiscoBuffers.BufferSmMiss</summary>
		[PropertyAttribute("BufferSmMiss")]
		public global::System.Nullable<int> BufferSmMiss {
			get { return this._BufferSmMiss; }
			set {
				this.SetValue("BufferSmMiss", value);
				this._BufferSmMiss = value;
			}
		}
		private global::System.Nullable<int> _BufferSmMiss;
		/// <summary>Gets/sets the value of Orion.CiscoBuffers.DateTime</summary>
		[PropertyAttribute("DateTime")]
		public global::System.Nullable<global::System.DateTime> DateTime {
			get { return this._DateTime; }
			set {
				this.SetValue("DateTime", value);
				this._DateTime = value;
			}
		}
		private global::System.Nullable<global::System.DateTime> _DateTime;
		/// <summary>Gets/sets the value of Orion.CiscoBuffers.NodeID</summary>
		[PropertyAttribute("NodeID")]
		public global::System.Nullable<int> NodeID {
			get { return this._NodeID; }
			set {
				this.SetValue("NodeID", value);
				this._NodeID = value;
			}
		}
		private global::System.Nullable<int> _NodeID;
		/// <summary>Gets/sets the value of Orion.CiscoBuffers.Node</summary>
		[PropertyAttribute("Node", NavigationProperty=true)]
		public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes Node { get; set; }
		/// <summary>Gets/sets the value of navigation property collection Orion.CiscoBuffers.AssociatedNode</summary>
		[PropertyAttribute("AssociatedNode", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes> AssociatedNode {
			get {
				// Null until GetNode has run. The getter returns a fresh copy each time.
				global::System.Collections.Generic.IEnumerable<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes> items = this.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes>(this._Node);
				return items == null ? null : items.ToList();
			}
		}
		private global::System.Collections.Generic.List<object> _Node;
		/// <summary>
		/// Returns an eagerly-fetched set of items in the <see cref="ValteMex.InformationService.Linq.Plugins.OLM.Orion.CiscoBuffers.AssociatedNode"/> collection navigation property.
		/// </summary>
		public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes> GetNode(SwisContext ctx) {
			// The context is checked first, then the Uri.
			if(ctx == null) {
				throw new global::System.ArgumentNullException("ctx");
			}
			// A null or empty Uri is rejected as ArgumentNullException, because the lookup filters
			// on it.
			if(string.IsNullOrEmpty(this.Uri)) {
				throw new global::System.ArgumentNullException("Uri");
			}
			// Nodes are matched through their CiscoBuffersHistory navigation. ToList fetches
			// immediately.
			global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes> items = ((global::System.Collections.Generic.IEnumerable<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes>)ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes>().Where(p => ((ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes)p).CiscoBuffersHistory.Uri == this.Uri)).ToList<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes>();
			// Replaces any previously cached node set.
			this._Node = this.CastCollection<object>(items);
			return items;
		}
		/// <summary>Gets/sets the value of Orion.CiscoBuffers.TotalBufferMisses</summary>
		[PropertyAttribute("TotalBufferMisses", ReadOnly=true)]
		public global::System.Nullable<int> TotalBufferMisses { get; set; }
		/// <summary>
		/// Creates a new instance in SWIS. The return value of the method is the newly created entity.
		/// </summary>
		/// <param name="db">the SwisContext instance to communicate with SWIS endpoints</param>
		/// <param name="entityToCreate">the entity to create, the instance to create from. This argument cannot be null.</param>
		/// <returns>The created entity.</returns>
		public new static ValteMex.InformationService.Linq.Plugins.OLM.Orion.CiscoBuffers Create(SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.CiscoBuffers entityToCreate) {
			// The entity name here must match this class's EntityAttribute.
			return SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CiscoBuffers>(db, "Orion.CiscoBuffers", entityToCreate);
		}
		/// <summary>
		/// Creates a new instance in SWIS on the instance provided as a method argument. The return value of the method is the newly created entity.
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>
		/// <returns>The created entity.</returns>
		public new ValteMex.InformationService.Linq.Plugins.OLM.Orion.CiscoBuffers Create(SwisContext db)  {
			// Creates from this instance. Use the returned entity for the created result.
			return SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CiscoBuffers>(db, "Orion.CiscoBuffers", this);
		}
		/// <summary>Returns an instance fetched from SWIS.</summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>
		/// <param name="Uri">the value of the key property 'Uri' in Orion.CiscoBuffers. This argument cannot be null or an empty string.</param>
		/// <returns>The encapsulated entity.</returns>
		public new static ValteMex.InformationService.Linq.Plugins.OLM.Orion.CiscoBuffers Read(SwisContext db, string Uri) {
			return SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CiscoBuffers>(db, Uri);
		}
		/// <summary>
		/// Re-reads the values of this instance from SWIS. The instance will be updated inline.
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>	
		public new ValteMex.InformationService.Linq.Plugins.OLM.Orion.CiscoBuffers Read(SwisContext db)  {
			// Returns the result of reading by this.Uri. This method does not copy that result
			// into this instance.
			return SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CiscoBuffers>(db, this.Uri);
		}
		/// <summary>
		/// Performs an update operation over the instance provided as the method argument. Only the properties listed in the third argument will be updated.
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>	
		/// <param name="entityToUpdate">the entity to update, the source instance of the update operation. This argument cannot be null.</param>
		/// <param name="propertySet">names of properties to be updated, their values will be taken from the entity to update. This argument can be null, which will result in no updates displayed on the entity.</param>
		public new static void Update(SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.CiscoBuffers entityToUpdate, string[] propertySet = null) {
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}
		/// <summary>
		/// Performs an update operation over of the properties provided as a method argument. 
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>	
		/// <param name="propertySet">names of properties to be updated, their values will be taken from this instance. This argument can be null, which will result in no updates.</param>
		public new void Update(SwisContext db, string[] propertySet = null)   {
			SwisEntity.Update(db, this, propertySet);
		}
		/// <summary>
		/// Performs an delete operation over the instance provided as the method argument.
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>	
		/// <param name="entityToDelete">the entity to delete, the source instance of the delete operation. This argument cannot be null.</param>
		public new static void Delete(SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.CiscoBuffers entityToDelete) {
			SwisEntity.Delete(db, entityToDelete);
		}
		/// <summary>
		/// Deletes multiple items in SWIS.
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>	
		/// <param name="entitiesToDelete">an array of entities to be deleted. This argument cannot be null.</param>
		public new static void BulkDelete(SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.CiscoBuffers[] entitiesToDelete) {
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}
		/// <summary>
		/// Performs a delete operation on this instance.
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>	
		public new void Delete(SwisContext db)   {
			SwisEntity.Delete(db, this);
		}
	}

	/// <summary>A representation of the Orion.CPULoad SWIS entity.</summary>
	[EntityAttribute("Orion.CPULoad")]
	public partial class CPULoad : ValteMex.InformationService.Linq.Plugins.OLM.System.StatisticsEntity, global::ValteMex.InformationService.Linq.ISwisEntity {
		public CPULoad() {
			// ObservationTimestamp and DateTime share dbo.CPULoad.DateTime.
			this.propertyMapping = new global::System.Collections.Generic.Dictionary<string,string>(){
				{ "Archive", "dbo.CPULoad.Archive" },
				{ "AvgLoad", "dbo.CPULoad.AvgLoad" },
				{ "AvgMemoryUsed", "dbo.CPULoad.AvgMemoryUsed" },
				{ "AvgPercentMemoryUsed", "dbo.CPULoad.AvgPercentMemoryUsed" },
				{ "DateTime", "dbo.CPULoad.DateTime" },
				{ "MaxLoad", "dbo.CPULoad.MaxLoad" },
				{ "MaxMemoryUsed", "dbo.CPULoad.MaxMemoryUsed" },
				{ "MinLoad", "dbo.CPULoad.MinLoad" },
				{ "MinMemoryUsed", "dbo.CPULoad.MinMemoryUsed" },
				{ "NodeID", "dbo.CPULoad.NodeID" },
				{ "ObservationTimestamp", "dbo.CPULoad.DateTime" },
				{ "TotalMemory", "dbo.CPULoad.TotalMemory" },
				{ "Weight", "dbo.CPULoad.Weight" },
			};
		}
		/// <summary>Gets/sets the value of Orion.CPULoad.Archive</summary>
		[PropertyAttribute("Archive")]
		public global::System.Nullable<byte> Archive {
			get { return this._Archive; }
			set {
				// Archive is a nullable byte, range 0 through 255.
				this.SetValue("Archive", value);
				this._Archive = value;
			}
		}
		private global::System.Nullable<byte> _Archive;
		/// <summary>Gets/sets the value of Orion.CPULoad.AvgLoad</summary>
		[PropertyAttribute("AvgLoad")]
		public global::System.Nullable<short> AvgLoad {
			get { return this._AvgLoad; }
			set {
				// Load values are nullable shorts, limited to -32768 through 32767.
				this.SetValue("AvgLoad", value);
				this._AvgLoad = value;
			}
		}
		private global::System.Nullable<short> _AvgLoad;
		/// <summary>Gets/sets the value of Orion.CPULoad.AvgMemoryUsed</summary>
		[PropertyAttribute("AvgMemoryUsed")]
		public global::System.Nullable<double> AvgMemoryUsed {
			// Memory figures are doubles, unlike the short load values.
			get { return this._AvgMemoryUsed; }
			set {
				this.SetValue("AvgMemoryUsed", value);
				this._AvgMemoryUsed = value;
			}
		}
		private global::System.Nullable<double> _AvgMemoryUsed;
		/// <summary>Gets/sets the value of Orion.CPULoad.AvgPercentMemoryUsed</summary>
		[PropertyAttribute("AvgPercentMemoryUsed")]
		public global::System.Nullable<double> AvgPercentMemoryUsed {
			get { return this._AvgPercentMemoryUsed; }
			set {
				this.SetValue("AvgPercentMemoryUsed", value);
				this._AvgPercentMemoryUsed = value;
			}
		}
		private global::System.Nullable<double> _AvgPercentMemoryUsed;
		/// <summary>Gets/sets the value of Orion.CPULoad.DateTime</summary>
		[PropertyAttribute("DateTime")]
		public global::System.Nullable<global::System.DateTime> DateTime {
			get { return this._DateTime; }
			set {
				this.SetValue("DateTime", value);
				this._DateTime = value;
			}
		}
		private global::System.Nullable<global::System.DateTime> _DateTime;
		/// <summary>Gets/sets the value of Orion.CPULoad.MaxLoad</summary>
		[PropertyAttribute("MaxLoad")]
		public global::System.Nullable<short> MaxLoad {
			get { return this._MaxLoad; }
			set {
				this.SetValue("MaxLoad", value);
				this._MaxLoad = value;
			}
		}
		private global::System.Nullable<short> _MaxLoad;
		/// <summary>Gets/sets the value of Orion.CPULoad.MaxMemoryUsed</summary>
		[PropertyAttribute("MaxMemoryUsed")]
		public global::System.Nullable<double> MaxMemoryUsed {
			get { return this._MaxMemoryUsed; }
			set {
				this.SetValue("MaxMemoryUsed", value);
				this._MaxMemoryUsed = value;
			}
		}
		private global::System.Nullable<double> _MaxMemoryUsed;
		/// <summary>Gets/sets the value of Orion.CPULoad.MinLoad</summary>
		[PropertyAttribute("MinLoad")]
		public global::System.Nullable<short> MinLoad {
			get { return this._MinLoad; }
			set {
				this.SetValue("MinLoad", value);
				this._MinLoad = value;
			}
		}
		private global::System.Nullable<short> _MinLoad;
		/// <summary>Gets/sets the value of Orion.CPULoad.MinMemoryUsed</summary>
		[PropertyAttribute("MinMemoryUsed")]
		public global::System.Nullable<double> MinMemoryUsed {
			get { return this._MinMemoryUsed; }
			set {
				this.SetValue("MinMemoryUsed", value);
				this._MinMemoryUsed = value;
			}
		}
		private global::System.Nullable<double> _MinMemoryUsed;
		/// <summary>Gets/sets the value of Orion.CPULoad.NodeID</summary>
		[PropertyAttribute("NodeID")]
		public global::System.Nullable<int> NodeID {
			get { return this._NodeID; }
			set {
				this.SetValue("NodeID", value);
				this._NodeID = value;
			}
		}
		private global::System.Nullable<int> _NodeID;
		/// <summary>Gets/sets the value of Orion.CPULoad.TotalMemory</summary>
		[PropertyAttribute("TotalMemory")]
		public global::System.Nullable<double> TotalMemory {
			get { return this._TotalMemory; }
			set {
				this.SetValue("TotalMemory", value);
				this._TotalMemory = value;
			}
		}
		private global::System.Nullable<double> _TotalMemory;
		/// <summary>Gets/sets the value of Orion.CPULoad.Node</summary>
		[PropertyAttribute("Node", NavigationProperty=true)]
		public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes Node { get; set; }
		/// <summary>Gets/sets the value of navigation property collection Orion.CPULoad.AssociatedNode</summary>
		[PropertyAttribute("AssociatedNode", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes> AssociatedNode {
			get {
				// Null until GetNode has run. Each read returns a new list.
				global::System.Collections.Generic.IEnumerable<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes> items = this.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes>(this._Node);
				return items == null ? null : items.ToList();
			}
		}
		private global::System.Collections.Generic.List<object> _Node;
		/// <summary>
		/// Returns an eagerly-fetched set of items in the <see cref="ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPULoad.AssociatedNode"/> collection navigation property.
		/// </summary>
		public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes> GetNode(SwisContext ctx) {
			// The context is checked before the Uri.
			if(ctx == null) {
				throw new global::System.ArgumentNullException("ctx");
			}
			// A null or empty Uri throws ArgumentNullException before any query is made.
			if(string.IsNullOrEmpty(this.Uri)) {
				throw new global::System.ArgumentNullException("Uri");
			}
			// Nodes are matched through CPULoadHistory, and the result is materialised at once.
			global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes> items = ((global::System.Collections.Generic.IEnumerable<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes>)ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes>().Where(p => ((ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes)p).CPULoadHistory.Uri == this.Uri)).ToList<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes>();
			// Overwrites the cached nodes that AssociatedNode returns.
			this._Node = this.CastCollection<object>(items);
			return items;
		}
		/// <summary>
		/// Creates a new instance in SWIS. The return value of the method is the newly created entity.
		/// </summary>
		/// <param name="db">the SwisContext instance to communicate with SWIS endpoints</param>
		/// <param name="entityToCreate">the entity to create, the instance to create from. This argument cannot be null.</param>
		/// <returns>The created entity.</returns>
		public new static ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPULoad Create(SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPULoad entityToCreate) {
			// The entity name must match the EntityAttribute of CPULoad.
			return SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPULoad>(db, "Orion.CPULoad", entityToCreate);
		}
		/// <summary>
		/// Creates a new instance in SWIS on the instance provided as a method argument. The return value of the method is the newly created entity.
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>
		/// <returns>The created entity.</returns>
		public new ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPULoad Create(SwisContext db)  {
			return SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPULoad>(db, "Orion.CPULoad", this);
		}
		/// <summary>Returns an instance fetched from SWIS.</summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>
		/// <param name="Uri">the value of the key property 'Uri' in Orion.CPULoad. This argument cannot be null or an empty string.</param>
		/// <returns>The encapsulated entity.</returns>
		public new static ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPULoad Read(SwisContext db, string Uri) {
			return SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPULoad>(db, Uri);
		}
		/// <summary>
		/// Re-reads the values of this instance from SWIS. The instance will be updated inline.
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>	
		public new ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPULoad Read(SwisContext db)  {
			// Returns the entity read by this.Uri. This method does not assign it into this
			// instance.
			return SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPULoad>(db, this.Uri);
		}
		/// <summary>
		/// Performs an update operation over the instance provided as the method argument. Only the properties listed in the third argument will be updated.
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>	
		/// <param name="entityToUpdate">the entity to update, the source instance of the update operation. This argument cannot be null.</param>
		/// <param name="propertySet">names of properties to be updated, their values will be taken from the entity to update. This argument can be null, which will result in no updates displayed on the entity.</param>
		public new static void Update(SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPULoad entityToUpdate, string[] propertySet = null) {
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}
		/// <summary>
		/// Performs an update operation over of the properties provided as a method argument. 
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>	
		/// <param name="propertySet">names of properties to be updated, their values will be taken from this instance. This argument can be null, which will result in no updates.</param>
		public new void Update(SwisContext db, string[] propertySet = null)   {
			SwisEntity.Update(db, this, propertySet);
		}
		/// <summary>
		/// Performs an delete operation over the instance provided as the method argument.
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>	
		/// <param name="entityToDelete">the entity to delete, the source instance of the delete operation. This argument cannot be null.</param>
		public new static void Delete(SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPULoad entityToDelete) {
			SwisEntity.Delete(db, entityToDelete);
		}
		/// <summary>
		/// Deletes multiple items in SWIS.
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>	
		/// <param name="entitiesToDelete">an array of entities to be deleted. This argument cannot be null.</param>
		public new static void BulkDelete(SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPULoad[] entitiesToDelete) {
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}
		/// <summary>
		/// Performs a delete operation on this instance.
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>	
		public new void Delete(SwisContext db)   {
			SwisEntity.Delete(db, this);
		}
	}

	/// <summary>A representation of the Orion.CPULoadAverageByDays SWIS entity.</summary>
	[EntityAttribute("Orion.CPULoadAverageByDays")]
	public partial class CPULoadAverageByDays : UsageByDays, global::ValteMex.InformationService.Linq.ISwisEntity {
		public CPULoadAverageByDays() {
			// This class reads dbo.CPULoadByDays and maps PercentAvgUsage to AvgLoad.
			// CPUMemoryAverageUsageByDays uses the same table but maps it to AvgPercentMemoryUsed,
			// so keep the two mappings distinct.
			this.propertyMapping = new global::System.Collections.Generic.Dictionary<string,string>(){
				{ "DateTime", "dbo.CPULoadByDays.DateTime" },
				{ "InstanceId", "dbo.CPULoadByDays.NodeId" },
				{ "PercentAvgUsage", "dbo.CPULoadByDays.AvgLoad" },
			};
		}
		/// <summary>Gets/sets the value of Orion.CPULoadAverageByDays.MetricName</summary>
		[PropertyAttribute("MetricName")]
		public string MetricName {
			// MetricName has no entry in propertyMapping, unlike DateTime, InstanceId and
			// PercentAvgUsage.
			get { return this._MetricName; }
			set {
				this.SetValue("MetricName", value);
				this._MetricName = value;
			}
		}
		private string _MetricName;
		/// <summary>
		/// Creates a new instance in SWIS. The return value of the method is the newly created entity.
		/// </summary>
		/// <param name="db">the SwisContext instance to communicate with SWIS endpoints</param>
		/// <param name="entityToCreate">the entity to create, the instance to create from. This argument cannot be null.</param>
		/// <returns>The created entity.</returns>
		public new static ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPULoadAverageByDays Create(SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPULoadAverageByDays entityToCreate) {
			// The entity name must match this class's EntityAttribute, even though the mapped
			// table is shared with the memory-usage class.
			return SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPULoadAverageByDays>(db, "Orion.CPULoadAverageByDays", entityToCreate);
		}
		/// <summary>
		/// Creates a new instance in SWIS on the instance provided as a method argument. The return value of the method is the newly created entity.
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>
		/// <returns>The created entity.</returns>
		public new ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPULoadAverageByDays Create(SwisContext db)  {
			return SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPULoadAverageByDays>(db, "Orion.CPULoadAverageByDays", this);
		}
		/// <summary>Returns an instance fetched from SWIS.</summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>
		/// <param name="Uri">the value of the key property 'Uri' in Orion.CPULoadAverageByDays. This argument cannot be null or an empty string.</param>
		/// <returns>The encapsulated entity.</returns>
		public new static ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPULoadAverageByDays Read(SwisContext db, string Uri) {
			return SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPULoadAverageByDays>(db, Uri);
		}
		/// <summary>
		/// Re-reads the values of this instance from SWIS. The instance will be updated inline.
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>	
		public new ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPULoadAverageByDays Read(SwisContext db)  {
			// Returns the entity read by this.Uri. This method does not assign it into this
			// instance.
			return SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPULoadAverageByDays>(db, this.Uri);
		}
		/// <summary>
		/// Performs an update operation over the instance provided as the method argument. Only the properties listed in the third argument will be updated.
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>	
		/// <param name="entityToUpdate">the entity to update, the source instance of the update operation. This argument cannot be null.</param>
		/// <param name="propertySet">names of properties to be updated, their values will be taken from the entity to update. This argument can be null, which will result in no updates displayed on the entity.</param>
		public new static void Update(SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPULoadAverageByDays entityToUpdate, string[] propertySet = null) {
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}
		/// <summary>
		/// Performs an update operation over of the properties provided as a method argument. 
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>	
		/// <param name="propertySet">names of properties to be updated, their values will be taken from this instance. This argument can be null, which will result in no updates.</param>
		public new void Update(SwisContext db, string[] propertySet = null)   {
			SwisEntity.Update(db, this, propertySet);
		}
		/// <summary>
		/// Performs an delete operation over the instance provided as the method argument.
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>	
		/// <param name="entityToDelete">the entity to delete, the source instance of the delete operation. This argument cannot be null.</param>
		public new static void Delete(SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPULoadAverageByDays entityToDelete) {
			SwisEntity.Delete(db, entityToDelete);
		}
		/// <summary>
		/// Deletes multiple items in SWIS.
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>	
		/// <param name="entitiesToDelete">an array of entities to be deleted. This argument cannot be null.</param>
		public new static void BulkDelete(SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPULoadAverageByDays[] entitiesToDelete) {
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}
		/// <summary>
		/// Performs a delete operation on this instance.
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>	
		public new void Delete(SwisContext db)   {
			SwisEntity.Delete(db, this);
		}
	}

	/// <summary>A representation of the Orion.CPUMemoryAverageUsageByDays SWIS entity.</summary>
	[EntityAttribute("Orion.CPUMemoryAverageUsageByDays")]
	public partial class CPUMemoryAverageUsageByDays : UsageByDays, global::ValteMex.InformationService.Linq.ISwisEntity {
		public CPUMemoryAverageUsageByDays() {
			// Same table and key columns as CPULoadAverageByDays, but PercentAvgUsage maps to
			// AvgPercentMemoryUsed instead of AvgLoad.
			this.propertyMapping = new global::System.Collections.Generic.Dictionary<string,string>(){
				{ "DateTime", "dbo.CPULoadByDays.DateTime" },
				{ "InstanceId", "dbo.CPULoadByDays.NodeId" },
				{ "PercentAvgUsage", "dbo.CPULoadByDays.AvgPercentMemoryUsed" },
			};
		}
		/// <summary>Gets/sets the value of Orion.CPUMemoryAverageUsageByDays.MetricName</summary>
		[PropertyAttribute("MetricName")]
		public string MetricName {
			// MetricName is not listed in propertyMapping.
			get { return this._MetricName; }
			set {
				this.SetValue("MetricName", value);
				this._MetricName = value;
			}
		}
		private string _MetricName;
		/// <summary>
		/// Creates a new instance in SWIS. The return value of the method is the newly created entity.
		/// </summary>
		/// <param name="db">the SwisContext instance to communicate with SWIS endpoints</param>
		/// <param name="entityToCreate">the entity to create, the instance to create from. This argument cannot be null.</param>
		/// <returns>The created entity.</returns>
		public new static ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMemoryAverageUsageByDays Create(SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMemoryAverageUsageByDays entityToCreate) {
			// The entity name must match the EntityAttribute of CPUMemoryAverageUsageByDays.
			return SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMemoryAverageUsageByDays>(db, "Orion.CPUMemoryAverageUsageByDays", entityToCreate);
		}
		/// <summary>
		/// Creates a new instance in SWIS on the instance provided as a method argument. The return value of the method is the newly created entity.
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>
		/// <returns>The created entity.</returns>
		public new ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMemoryAverageUsageByDays Create(SwisContext db)  {
			return SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMemoryAverageUsageByDays>(db, "Orion.CPUMemoryAverageUsageByDays", this);
		}
		/// <summary>Returns an instance fetched from SWIS.</summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>
		/// <param name="Uri">the value of the key property 'Uri' in Orion.CPUMemoryAverageUsageByDays. This argument cannot be null or an empty string.</param>
		/// <returns>The encapsulated entity.</returns>
		public new static ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMemoryAverageUsageByDays Read(SwisContext db, string Uri) {
			return SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMemoryAverageUsageByDays>(db, Uri);
		}
		/// <summary>
		/// Re-reads the values of this instance from SWIS. The instance will be updated inline.
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>	
		public new ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMemoryAverageUsageByDays Read(SwisContext db)  {
			// Returns the entity read by this.Uri. This method does not assign it into this
			// instance.
			return SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMemoryAverageUsageByDays>(db, this.Uri);
		}
		/// <summary>
		/// Performs an update operation over the instance provided as the method argument. Only the properties listed in the third argument will be updated.
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>	
		/// <param name="entityToUpdate">the entity to update, the source instance of the update operation. This argument cannot be null.</param>
		/// <param name="propertySet">names of properties to be updated, their values will be taken from the entity to update. This argument can be null, which will result in no updates displayed on the entity.</param>
		public new static void Update(SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMemoryAverageUsageByDays entityToUpdate, string[] propertySet = null) {
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}
		/// <summary>
		/// Performs an update operation over of the properties provided as a method argument. 
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>	
		/// <param name="propertySet">names of properties to be updated, their values will be taken from this instance. This argument can be null, which will result in no updates.</param>
		public new void Update(SwisContext db, string[] propertySet = null)   {
			SwisEntity.Update(db, this, propertySet);
		}
		/// <summary>
		/// Performs an delete operation over the instance provided as the method argument.
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>	
		/// <param name="entityToDelete">the entity to delete, the source instance of the delete operation. This argument cannot be null.</param>
		public new static void Delete(SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMemoryAverageUsageByDays entityToDelete) {
			SwisEntity.Delete(db, entityToDelete);
		}
		/// <summary>
		/// Deletes multiple items in SWIS.
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>	
		/// <param name="entitiesToDelete">an array of entities to be deleted. This argument cannot be null.</param>
		public new static void BulkDelete(SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMemoryAverageUsageByDays[] entitiesToDelete) {
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}
		/// <summary>
		/// Performs a delete operation on this instance.
		/// </summary>
		/// <param name="db">The SwisContext instance to communicate with SWIS endpoints. This argument cannot be null.</param>	
		public new void Delete(SwisContext db)   {
			SwisEntity.Delete(db, this);
		}
	}
}
