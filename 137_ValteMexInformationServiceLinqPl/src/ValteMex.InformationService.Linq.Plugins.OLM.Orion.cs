/*
 * Five entity classes map rows of dbo tables onto typed objects, each tied to an entity name such
 * as "Orion.Actions". Each column property's setter first passes the value to base.SetValue under
 * the same name used as its propertyMapping key, then stores it in a backing field that the getter
 * returns. Related records are loaded on demand: a Get method queries another entity set from a
 * SwisContext where a navigation property's Uri equals this object's Uri, caches the result in a
 * List<Object> field, and the matching Associated property reads that cache back as a typed list.
 * Create, Read, Update, Delete and BulkDelete, plus the verb wrappers on Actions, hand all remote
 * work to SwisEntity.
 */
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Linq.Expressions;

    /// <summary>
    /// The name in EntityAttribute is repeated as a literal in both Create methods below, so keep
    /// the two strings in step when changing either.
    /// </summary>
    [EntityAttribute("Orion.ActionAssignmentProperties")]
    public class ActionAssignmentProperties : Plugins.OLM.System.Entity, ISwisEntity
    {
        /// <summary>
        /// Backing fields hold the last value assigned through the setters; the nullable types let
        /// a column that was never set read as null.
        /// </summary>
        Nullable<int> _ActionAssignmentID; 
        Nullable<int> _ActionAssignmentPropertyID; 
        String _PropertyName; 
        String _PropertyValue; 
        /// <summary>
        /// Cache of related ActionsAssignments stored as objects; only GetAssignments writes it and
        /// only AssociatedAssignments reads it, so it stays null until GetAssignments has run.
        /// </summary>
        List<Object> _Assignments; 
        
        public ActionAssignmentProperties() : base()
        {
            // Assigned after base() has run, so this dictionary is what the instance carries
            // whatever the base constructor left there. Keys match the names passed to SetValue
            // and PropertyAttribute; values are table-qualified columns, e.g. PropertyValue maps
            // to dbo.ActionAssignmentProperties.PropertyValue. The navigation properties have no
            // entry.
            propertyMapping = new Dictionary<string, string>()
            {
                {"ActionAssignmentID", "dbo.ActionAssignmentProperties.ActionAssignmentID"}, 
                {"ActionAssignmentPropertyID", "dbo.ActionAssignmentProperties.ActionAssignmentPropertyID"}, 
                {"PropertyName", "dbo.ActionAssignmentProperties.PropertyName"}, 
                {"PropertyValue", "dbo.ActionAssignmentProperties.PropertyValue"}
            };
        }
        
        [PropertyAttribute("ActionAssignmentID")]
        public Nullable<int> ActionAssignmentID
        {
            get
            {
                return _ActionAssignmentID;
            }
            set
            {
                // SetValue is called before the field is written, so if it throws, the getter
                // still returns the previous value.
                base.SetValue("ActionAssignmentID", value);
                _ActionAssignmentID = value;
            }
        }
        
        /// <summary>
        /// The only property of this class flagged Key=true; ActionAssignmentID is an ordinary
        /// column here.
        /// </summary>
        [PropertyAttribute("ActionAssignmentPropertyID", Key=true)]
        public Nullable<int> ActionAssignmentPropertyID
        {
            get
            {
                return _ActionAssignmentPropertyID;
            }
            set
            {
                base.SetValue("ActionAssignmentPropertyID", value);
                _ActionAssignmentPropertyID = value;
            }
        }
        
        [PropertyAttribute("PropertyName")]
        public String PropertyName
        {
            get
            {
                return _PropertyName;
            }
            set
            {
                base.SetValue("PropertyName", value);
                _PropertyName = value;
            }
        }
        
        [PropertyAttribute("PropertyValue")]
        public String PropertyValue
        {
            get
            {
                return _PropertyValue;
            }
            set
            {
                base.SetValue("PropertyValue", value);
                _PropertyValue = value;
            }
        }
        
        /// <summary>
        /// A plain auto-property: it bypasses SetValue and has no propertyMapping entry, and
        /// ActionsAssignments.GetProperties filters on its Uri, so renaming it breaks that query.
        /// </summary>
        [PropertyAttribute("Assignments", NavigationProperty=true)]
        public ActionsAssignments Assignments { get; set; }
        
        /// <summary>
        /// Read-only view of the cache filled by GetAssignments. ToList builds a new list on each
        /// read, so adding or removing items in the returned list leaves the cache unchanged,
        /// though the elements themselves are shared.
        /// </summary>
        [PropertyAttribute("AssociatedAssignments", NavigationPropertyCollection=true)]
        public List<ActionsAssignments> AssociatedAssignments
        {
            get
			{
                var items = this.CastCollection<ActionsAssignments>(this._Assignments);
                if(items != null)
                {
                    return items.ToList();
                }
                else
                {
                    return null;
                }
			}
        }
        
        /// <summary>
        /// Rejects a null context and a null or empty Uri (both as ArgumentNullException, the
        /// second named "Uri"), then loads every ActionsAssignments whose Properties navigation has
        /// this object's Uri. For example, with Uri "u1" and two matching assignments, it returns
        /// those two and AssociatedAssignments afterwards yields copies of the same pair.
        /// </summary>
        public List<ActionsAssignments> GetAssignments(SwisContext ctx)
        {
            if (ctx == null)
                throw new ArgumentNullException("ctx");
            if (String.IsNullOrEmpty(this.Uri))
                throw new ArgumentNullException("Uri");
            
            // ToList runs the query here, so the returned list and the cache are a snapshot taken
            // at call time.
            var items = (from p in ctx.Entity<ActionsAssignments>() where p.Properties.Uri == this.Uri select p).ToList();
            // Each call replaces the cache wholesale, discarding results from any earlier call.
            this._Assignments = this.CastCollection<object>(items);
            return items;
        }
        
        /// <summary>
        /// Static form for an entity built elsewhere; the returned object comes from
        /// SwisEntity.Create, not from entityToCreate itself.
        /// </summary>
        public static ActionAssignmentProperties Create(SwisContext db, ActionAssignmentProperties entityToCreate)
        {
            return SwisEntity.Create<ActionAssignmentProperties>(db, "Orion.ActionAssignmentProperties", entityToCreate);
        }
        
        /// <summary>
        /// Instance form of Create that submits this object under the same entity name.
        /// </summary>
        public ActionAssignmentProperties Create(SwisContext db)
        {
            return SwisEntity.Create<ActionAssignmentProperties>(db, "Orion.ActionAssignmentProperties", this);
        }
        
        /// <summary>
        /// The parameter named Uri shadows the inherited Uri property inside this method, so the
        /// lookup uses the argument, not this instance's value.
        /// </summary>
        public static ActionAssignmentProperties Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<ActionAssignmentProperties>(db, Uri);
        }
        
        /// <summary>
        /// Looks up this object's own Uri and returns what SwisEntity.Read produces; no field of
        /// this instance is assigned here.
        /// </summary>
        public ActionAssignmentProperties Read(SwisContext db)
        {
            return SwisEntity.Read<ActionAssignmentProperties>(db, Uri);
        }
        
        /// <summary>
        /// propertySet defaults to null and is forwarded unchanged, so any meaning of a null set is
        /// decided by SwisEntity.Update.
        /// </summary>
        public static void Update(SwisContext db, ActionAssignmentProperties entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }
        
        /// <summary>
        /// Static and instance Delete both forward a single entity; BulkDelete below forwards the
        /// whole array in one call.
        /// </summary>
        public static void Delete(SwisContext db, ActionAssignmentProperties entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        /// <summary>
        /// The array is passed as given; this wrapper checks neither its length nor its elements.
        /// </summary>
        public static void BulkDelete(SwisContext db, ActionAssignmentProperties[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
        
    }
    
    /// <summary>
    /// Entity "Orion.Actions", the only class here that also exposes named verbs, each forwarded
    /// through SwisEntity.Invoke.
    /// </summary>
    [EntityAttribute("Orion.Actions")]
    public class Actions : Plugins.OLM.System.Entity, ISwisEntity
    {
        Nullable<int> _ActionID; 
        String _ActionTypeID; 
        Nullable<bool> _Approved; 
        String _Description; 
        Nullable<bool> _Enabled; 
        Nullable<int> _SortOrder; 
        String _Title; 
        /// <summary>
        /// Two independent caches: _Assignments is filled by GetAssignments and _Properties by
        /// GetProperties; loading one leaves the other untouched.
        /// </summary>
        List<Object> _Assignments; 
        List<Object> _Properties; 
        
        public Actions() : base()
        {
            // Seven columns of dbo.Actions; ActionID is the key column, and both navigation
            // properties are left out of the mapping.
            propertyMapping = new Dictionary<string, string>()
            {
                {"ActionID", "dbo.Actions.ActionID"}, 
                {"ActionTypeID", "dbo.Actions.ActionTypeID"}, 
                {"Approved", "dbo.Actions.Approved"}, 
                {"Description", "dbo.Actions.Description"}, 
                {"Enabled", "dbo.Actions.Enabled"}, 
                {"SortOrder", "dbo.Actions.SortOrder"}, 
                {"Title", "dbo.Actions.Title"}
            };
        }
        
        /// <summary>
        /// The single Key=true property of Actions.
        /// </summary>
        [PropertyAttribute("ActionID", Key=true)]
        public Nullable<int> ActionID
        {
            get
            {
                return _ActionID;
            }
            set
            {
                base.SetValue("ActionID", value);
                _ActionID = value;
            }
        }
        
        [PropertyAttribute("ActionTypeID")]
        public String ActionTypeID
        {
            get
            {
                return _ActionTypeID;
            }
            set
            {
                base.SetValue("ActionTypeID", value);
                _ActionTypeID = value;
            }
        }
        
        /// <summary>
        /// Approved and Enabled are nullable bools, so null is a third state distinct from false.
        /// </summary>
        [PropertyAttribute("Approved")]
        public Nullable<bool> Approved
        {
            get
            {
                return _Approved;
            }
            set
            {
                base.SetValue("Approved", value);
                _Approved = value;
            }
        }
        
        [PropertyAttribute("Description")]
        public String Description
        {
            get
            {
                return _Description;
            }
            set
            {
                base.SetValue("Description", value);
                _Description = value;
            }
        }
        
        [PropertyAttribute("Enabled")]
        public Nullable<bool> Enabled
        {
            get
            {
                return _Enabled;
            }
            set
            {
                base.SetValue("Enabled", value);
                _Enabled = value;
            }
        }
        
        [PropertyAttribute("SortOrder")]
        public Nullable<int> SortOrder
        {
            get
            {
                return _SortOrder;
            }
            set
            {
                base.SetValue("SortOrder", value);
                _SortOrder = value;
            }
        }
        
        [PropertyAttribute("Title")]
        public String Title
        {
            get
            {
                return _Title;
            }
            set
            {
                base.SetValue("Title", value);
                _Title = value;
            }
        }
        
        /// <summary>
        /// ActionsAssignments.GetAction filters Actions on this navigation's Uri, so renaming it
        /// breaks that query.
        /// </summary>
        [PropertyAttribute("Assignments", NavigationProperty=true)]
        public ActionsAssignments Assignments { get; set; }
        
        /// <summary>
        /// Returns a fresh copy of the cached assignments, or null whenever CastCollection yields
        /// null.
        /// </summary>
        [PropertyAttribute("AssociatedAssignments", NavigationPropertyCollection=true)]
        public List<ActionsAssignments> AssociatedAssignments
        {
            get
			{
                var items = this.CastCollection<ActionsAssignments>(this._Assignments);
                if(items != null)
                {
                    return items.ToList();
                }
                else
                {
                    return null;
                }
			}
        }
        
        /// <summary>
        /// Same checks as the other loaders; matches ActionsAssignments through their Action
        /// navigation, i.e. assignments that point back at this action's Uri.
        /// </summary>
        public List<ActionsAssignments> GetAssignments(SwisContext ctx)
        {
            if (ctx == null)
                throw new ArgumentNullException("ctx");
            if (String.IsNullOrEmpty(this.Uri))
                throw new ArgumentNullException("Uri");
            
            var items = (from p in ctx.Entity<ActionsAssignments>() where p.Action.Uri == this.Uri select p).ToList();
            this._Assignments = this.CastCollection<object>(items);
            return items;
        }
        
        /// <summary>
        /// ActionsProperties.GetAction filters Actions on this navigation's Uri.
        /// </summary>
        [PropertyAttribute("Properties", NavigationProperty=true)]
        public ActionsProperties Properties { get; set; }
        
        [PropertyAttribute("AssociatedProperties", NavigationPropertyCollection=true)]
        public List<ActionsProperties> AssociatedProperties
        {
            get
			{
                var items = this.CastCollection<ActionsProperties>(this._Properties);
                if(items != null)
                {
                    return items.ToList();
                }
                else
                {
                    return null;
                }
			}
        }
        
        /// <summary>
        /// Loads the ActionsProperties rows whose Action navigation has this action's Uri and
        /// replaces the _Properties cache with them.
        /// </summary>
        public List<ActionsProperties> GetProperties(SwisContext ctx)
        {
            if (ctx == null)
                throw new ArgumentNullException("ctx");
            if (String.IsNullOrEmpty(this.Uri))
                throw new ArgumentNullException("Uri");
            
            var items = (from p in ctx.Entity<ActionsProperties>() where p.Action.Uri == this.Uri select p).ToList();
            this._Properties = this.CastCollection<object>(items);
            return items;
        }
        
        /// <summary>
        /// Each verb has a generic overload that returns the Invoke result typed as T and a void
        /// overload that invokes with Object and drops the result. The parameters array is
        /// forwarded positionally as given; nothing here checks its count or types.
        /// </summary>
        public static T DeleteActionsByAssignments<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Actions", "DeleteActionsByAssignments", parameters);
        }
        
        /// <summary>
        /// The verb name string must match the generic overload's string, or the two overloads call
        /// different verbs.
        /// </summary>
        public static void DeleteActionsByAssignments(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<Object>(db, "Orion.Actions", "DeleteActionsByAssignments", parameters);
        }
        
        /// <summary>
        /// Same pattern for DeleteActionsByAssignmentsAndCategory; only the verb string differs
        /// from the previous pair.
        /// </summary>
        public static T DeleteActionsByAssignmentsAndCategory<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Actions", "DeleteActionsByAssignmentsAndCategory", parameters);
        }
        
        public static void DeleteActionsByAssignmentsAndCategory(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<Object>(db, "Orion.Actions", "DeleteActionsByAssignmentsAndCategory", parameters);
        }
        
        /// <summary>
        /// SaveActionsForAssignments pair; the caller picks T to match whatever the verb returns.
        /// </summary>
        public static T SaveActionsForAssignments<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Actions", "SaveActionsForAssignments", parameters);
        }
        
        public static void SaveActionsForAssignments(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<Object>(db, "Orion.Actions", "SaveActionsForAssignments", parameters);
        }
        
        /// <summary>
        /// TestAlertingAction pair; the void form is for callers who need only the invocation.
        /// </summary>
        public static T TestAlertingAction<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Actions", "TestAlertingAction", parameters);
        }
        
        public static void TestAlertingAction(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<Object>(db, "Orion.Actions", "TestAlertingAction", parameters);
        }
        
        /// <summary>
        /// TestReportingAction pair, forwarding to the same entity name as every other verb here.
        /// </summary>
        public static T TestReportingAction<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Actions", "TestReportingAction", parameters);
        }
        
        public static void TestReportingAction(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<Object>(db, "Orion.Actions", "TestReportingAction", parameters);
        }
        
        /// <summary>
        /// UpdateAction is a remote verb and differs from the Update methods below, which go
        /// through SwisEntity.Update with a property set.
        /// </summary>
        public static T UpdateAction<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Actions", "UpdateAction", parameters);
        }
        
        public static void UpdateAction(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<Object>(db, "Orion.Actions", "UpdateAction", parameters);
        }
        
        /// <summary>
        /// UpdateActionsDescriptions pair, forwarding the parameters without change.
        /// </summary>
        public static T UpdateActionsDescriptions<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Actions", "UpdateActionsDescriptions", parameters);
        }
        
        public static void UpdateActionsDescriptions(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<Object>(db, "Orion.Actions", "UpdateActionsDescriptions", parameters);
        }
        
        /// <summary>
        /// UpdateActionsFrequencies pair, forwarding the parameters without change.
        /// </summary>
        public static T UpdateActionsFrequencies<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Actions", "UpdateActionsFrequencies", parameters);
        }
        
        public static void UpdateActionsFrequencies(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<Object>(db, "Orion.Actions", "UpdateActionsFrequencies", parameters);
        }
        
        /// <summary>
        /// UpdateActionsProperties pair; being a verb, it does not touch the _Properties cache.
        /// </summary>
        public static T UpdateActionsProperties<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Actions", "UpdateActionsProperties", parameters);
        }
        
        public static void UpdateActionsProperties(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<Object>(db, "Orion.Actions", "UpdateActionsProperties", parameters);
        }
        
        /// <summary>
        /// Static Create for Actions; the entity name literal must stay equal to the one in
        /// EntityAttribute.
        /// </summary>
        public static Actions Create(SwisContext db, Actions entityToCreate)
        {
            return SwisEntity.Create<Actions>(db, "Orion.Actions", entityToCreate);
        }
        
        public Actions Create(SwisContext db)
        {
            return SwisEntity.Create<Actions>(db, "Orion.Actions", this);
        }
        
        /// <summary>
        /// The Uri parameter shadows the inherited Uri property within this method.
        /// </summary>
        public static Actions Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<Actions>(db, Uri);
        }
        
        /// <summary>
        /// Uses this instance's Uri and returns a separate result without copying it into this
        /// object.
        /// </summary>
        public Actions Read(SwisContext db)
        {
            return SwisEntity.Read<Actions>(db, Uri);
        }
        
        public static void Update(SwisContext db, Actions entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        
        /// <summary>
        /// Forwards this object with the optional property set; null is passed through when
        /// omitted.
        /// </summary>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }
        
        public static void Delete(SwisContext db, Actions entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        /// <summary>
        /// Forwards the array unchanged to SwisEntity.BulkDelete.
        /// </summary>
        public static void BulkDelete(SwisContext db, Actions[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
    
    /// <summary>
    /// Entity "Orion.ActionsAssignments", linking Actions (by ActionID) and
    /// ActionAssignmentProperties through two navigation properties.
    /// </summary>
    [EntityAttribute("Orion.ActionsAssignments")]
    public class ActionsAssignments : Plugins.OLM.System.Entity, ISwisEntity
    {
        Nullable<int> _ActionAssignmentID; 
        Nullable<int> _ActionID; 
        String _CategoryType; 
        String _EnvironmentType; 
        Nullable<int> _ParentID; 
        /// <summary>
        /// Caches for GetAction and GetProperties, stored as objects and read back by the typed
        /// Associated properties.
        /// </summary>
        List<Object> _Action; 
        List<Object> _Properties; 
        
        public ActionsAssignments() : base()
        {
            // Five columns of dbo.ActionsAssignments; ParentID, CategoryType and EnvironmentType
            // are stored as given, with no checks here.
            propertyMapping = new Dictionary<string, string>()
            {
                {"ActionAssignmentID", "dbo.ActionsAssignments.ActionAssignmentID"}, 
                {"ActionID", "dbo.ActionsAssignments.ActionID"}, 
                {"CategoryType", "dbo.ActionsAssignments.CategoryType"}, 
                {"EnvironmentType", "dbo.ActionsAssignments.EnvironmentType"}, 
                {"ParentID", "dbo.ActionsAssignments.ParentID"}
            };
        }
        
        /// <summary>
        /// ActionAssignmentID is the key of this entity, unlike in ActionAssignmentProperties,
        /// where the same column is not flagged.
        /// </summary>
        [PropertyAttribute("ActionAssignmentID", Key=true)]
        public Nullable<int> ActionAssignmentID
        {
            get
            {
                return _ActionAssignmentID;
            }
            set
            {
                base.SetValue("ActionAssignmentID", value);
                _ActionAssignmentID = value;
            }
        }
        
        [PropertyAttribute("ActionID")]
        public Nullable<int> ActionID
        {
            get
            {
                return _ActionID;
            }
            set
            {
                base.SetValue("ActionID", value);
                _ActionID = value;
            }
        }
        
        [PropertyAttribute("CategoryType")]
        public String CategoryType
        {
            get
            {
                return _CategoryType;
            }
            set
            {
                base.SetValue("CategoryType", value);
                _CategoryType = value;
            }
        }
        
        [PropertyAttribute("EnvironmentType")]
        public String EnvironmentType
        {
            get
            {
                return _EnvironmentType;
            }
            set
            {
                base.SetValue("EnvironmentType", value);
                _EnvironmentType = value;
            }
        }
        
        [PropertyAttribute("ParentID")]
        public Nullable<int> ParentID
        {
            get
            {
                return _ParentID;
            }
            set
            {
                base.SetValue("ParentID", value);
                _ParentID = value;
            }
        }
        
        /// <summary>
        /// Actions.GetAssignments filters on this navigation's Uri, so renaming it breaks that
        /// query.
        /// </summary>
        [PropertyAttribute("Action", NavigationProperty=true)]
        public Actions Action { get; set; }
        
        /// <summary>
        /// Although Action is a single navigation, this view returns a list because GetAction
        /// caches a query result that may hold several rows.
        /// </summary>
        [PropertyAttribute("AssociatedAction", NavigationPropertyCollection=true)]
        public List<Actions> AssociatedAction
        {
            get
			{
                var items = this.CastCollection<Actions>(this._Action);
                if(items != null)
                {
                    return items.ToList();
                }
                else
                {
                    return null;
                }
			}
        }
        
        /// <summary>
        /// Loads Actions whose Assignments navigation has this assignment's Uri, then replaces
        /// _Action with the result; an empty or null Uri throws before any query is built.
        /// </summary>
        public List<Actions> GetAction(SwisContext ctx)
        {
            if (ctx == null)
                throw new ArgumentNullException("ctx");
            if (String.IsNullOrEmpty(this.Uri))
                throw new ArgumentNullException("Uri");
            
            var items = (from p in ctx.Entity<Actions>() where p.Assignments.Uri == this.Uri select p).ToList();
            this._Action = this.CastCollection<object>(items);
            return items;
        }
        
        /// <summary>
        /// Typed as ActionAssignmentProperties; ActionAssignmentProperties.GetAssignments filters
        /// on this navigation's Uri.
        /// </summary>
        [PropertyAttribute("Properties", NavigationProperty=true)]
        public ActionAssignmentProperties Properties { get; set; }
        
        [PropertyAttribute("AssociatedProperties", NavigationPropertyCollection=true)]
        public List<ActionAssignmentProperties> AssociatedProperties
        {
            get
			{
                var items = this.CastCollection<ActionAssignmentProperties>(this._Properties);
                if(items != null)
                {
                    return items.ToList();
                }
                else
                {
                    return null;
                }
			}
        }
        
        /// <summary>
        /// Loads ActionAssignmentProperties whose Assignments navigation has this Uri, caching them
        /// for AssociatedProperties.
        /// </summary>
        public List<ActionAssignmentProperties> GetProperties(SwisContext ctx)
        {
            if (ctx == null)
                throw new ArgumentNullException("ctx");
            if (String.IsNullOrEmpty(this.Uri))
                throw new ArgumentNullException("Uri");
            
            var items = (from p in ctx.Entity<ActionAssignmentProperties>() where p.Assignments.Uri == this.Uri select p).ToList();
            this._Properties = this.CastCollection<object>(items);
            return items;
        }
        
        /// <summary>
        /// Static Create for ActionsAssignments under the entity name literal.
        /// </summary>
        public static ActionsAssignments Create(SwisContext db, ActionsAssignments entityToCreate)
        {
            return SwisEntity.Create<ActionsAssignments>(db, "Orion.ActionsAssignments", entityToCreate);
        }
        
        public ActionsAssignments Create(SwisContext db)
        {
            return SwisEntity.Create<ActionsAssignments>(db, "Orion.ActionsAssignments", this);
        }
        
        /// <summary>
        /// The Uri parameter shadows the inherited Uri property here.
        /// </summary>
        public static ActionsAssignments Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<ActionsAssignments>(db, Uri);
        }
        
        public ActionsAssignments Read(SwisContext db)
        {
            return SwisEntity.Read<ActionsAssignments>(db, Uri);
        }
        
        /// <summary>
        /// Forwards the entity and the optional property set unchanged.
        /// </summary>
        public static void Update(SwisContext db, ActionsAssignments entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }
        
        /// <summary>
        /// Delete forms and BulkDelete forward straight to SwisEntity with no checks of their own.
        /// </summary>
        public static void Delete(SwisContext db, ActionsAssignments entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        public static void BulkDelete(SwisContext db, ActionsAssignments[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
    
    /// <summary>
    /// Entity "Orion.ActionSchedules" with only two columns, no Key-flagged property, no navigation
    /// properties and no caches; it offers plain CRUD forwarding only.
    /// </summary>
    [EntityAttribute("Orion.ActionSchedules")]
    public class ActionSchedules : Plugins.OLM.System.Entity, ISwisEntity
    {
        Nullable<int> _ActionID; 
        Nullable<int> _FrequencyID; 
        
        public ActionSchedules() : base()
        {
            // Maps just ActionID and FrequencyID of dbo.ActionSchedules.
            propertyMapping = new Dictionary<string, string>()
            {
                {"ActionID", "dbo.ActionSchedules.ActionID"}, 
                {"FrequencyID", "dbo.ActionSchedules.FrequencyID"}
            };
        }
        
        [PropertyAttribute("ActionID")]
        public Nullable<int> ActionID
        {
            get
            {
                return _ActionID;
            }
            set
            {
                // Same order as every other setter: SetValue first, then the backing field.
                base.SetValue("ActionID", value);
                _ActionID = value;
            }
        }
        
        [PropertyAttribute("FrequencyID")]
        public Nullable<int> FrequencyID
        {
            get
            {
                return _FrequencyID;
            }
            set
            {
                base.SetValue("FrequencyID", value);
                _FrequencyID = value;
            }
        }
        
        /// <summary>
        /// Static Create passing the "Orion.ActionSchedules" literal and the given entity.
        /// </summary>
        public static ActionSchedules Create(SwisContext db, ActionSchedules entityToCreate)
        {
            return SwisEntity.Create<ActionSchedules>(db, "Orion.ActionSchedules", entityToCreate);
        }
        
        public ActionSchedules Create(SwisContext db)
        {
            return SwisEntity.Create<ActionSchedules>(db, "Orion.ActionSchedules", this);
        }
        
        /// <summary>
        /// The Uri parameter shadows the inherited Uri property in this method.
        /// </summary>
        public static ActionSchedules Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<ActionSchedules>(db, Uri);
        }
        
        public ActionSchedules Read(SwisContext db)
        {
            return SwisEntity.Read<ActionSchedules>(db, Uri);
        }
        
        /// <summary>
        /// Forwards the entity and the optional property set, null by default.
        /// </summary>
        public static void Update(SwisContext db, ActionSchedules entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }
        
        public static void Delete(SwisContext db, ActionSchedules entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        /// <summary>
        /// Forwards the array unchanged.
        /// </summary>
        public static void BulkDelete(SwisContext db, ActionSchedules[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
    
    /// <summary>
    /// Entity "Orion.ActionsProperties", a name/value row per action with a two-part key.
    /// </summary>
    [EntityAttribute("Orion.ActionsProperties")]
    public class ActionsProperties : Plugins.OLM.System.Entity, ISwisEntity
    {
        Nullable<int> _ActionID; 
        String _PropertyName; 
        String _PropertyValue; 
        /// <summary>
        /// Cache filled by GetAction and read by AssociatedAction.
        /// </summary>
        List<Object> _Action; 
        
        public ActionsProperties() : base()
        {
            // Three columns of dbo.ActionsProperties; the Action navigation has no entry.
            propertyMapping = new Dictionary<string, string>()
            {
                {"ActionID", "dbo.ActionsProperties.ActionID"}, 
                {"PropertyName", "dbo.ActionsProperties.PropertyName"}, 
                {"PropertyValue", "dbo.ActionsProperties.PropertyValue"}
            };
        }
        
        /// <summary>
        /// ActionID and PropertyName are both flagged Key=true, so the two together form the key;
        /// ActionID alone is not enough.
        /// </summary>
        [PropertyAttribute("ActionID", Key=true)]
        public Nullable<int> ActionID
        {
            get
            {
                return _ActionID;
            }
            set
            {
                base.SetValue("ActionID", value);
                _ActionID = value;
            }
        }
        
        /// <summary>
        /// Second part of the two-part key alongside ActionID.
        /// </summary>
        [PropertyAttribute("PropertyName", Key=true)]
        public String PropertyName
        {
            get
            {
                return _PropertyName;
            }
            set
            {
                base.SetValue("PropertyName", value);
                _PropertyName = value;
            }
        }
        
        [PropertyAttribute("PropertyValue")]
        public String PropertyValue
        {
            get
            {
                return _PropertyValue;
            }
            set
            {
                base.SetValue("PropertyValue", value);
                _PropertyValue = value;
            }
        }
        
        /// <summary>
        /// Actions.GetProperties filters on this navigation's Uri.
        /// </summary>
        [PropertyAttribute("Action", NavigationProperty=true)]
        public Actions Action { get; set; }
        
        [PropertyAttribute("AssociatedAction", NavigationPropertyCollection=true)]
        public List<Actions> AssociatedAction
        {
            get
			{
                var items = this.CastCollection<Actions>(this._Action);
                if(items != null)
                {
                    return items.ToList();
                }
                else
                {
                    return null;
                }
			}
        }
        
        /// <summary>
        /// Loads Actions whose Properties navigation has this row's Uri and caches them as objects,
        /// replacing any earlier result.
        /// </summary>
        public List<Actions> GetAction(SwisContext ctx)
        {
            if (ctx == null)
                throw new ArgumentNullException("ctx");
            if (String.IsNullOrEmpty(this.Uri))
                throw new ArgumentNullException("Uri");
            
            var items = (from p in ctx.Entity<Actions>() where p.Properties.Uri == this.Uri select p).ToList();
            this._Action = this.CastCollection<object>(items);
            return items;
        }
        
        /// <summary>
        /// Static Create under the "Orion.ActionsProperties" literal.
        /// </summary>
        public static ActionsProperties Create(SwisContext db, ActionsProperties entityToCreate)
        {
            return SwisEntity.Create<ActionsProperties>(db, "Orion.ActionsProperties", entityToCreate);
        }
        
        public ActionsProperties Create(SwisContext db)
        {
            return SwisEntity.Create<ActionsProperties>(db, "Orion.ActionsProperties", this);
        }
        
        /// <summary>
        /// The Uri parameter shadows the inherited Uri property in this method.
        /// </summary>
        public static ActionsProperties Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<ActionsProperties>(db, Uri);
        }
        
        public ActionsProperties Read(SwisContext db)
        {
            return SwisEntity.Read<ActionsProperties>(db, Uri);
        }
        
        /// <summary>
        /// Forwards the entity and the optional property set unchanged.
        /// </summary>
        public static void Update(SwisContext db, ActionsProperties entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }
        
        public static void Delete(SwisContext db, ActionsProperties entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        /// <summary>
        /// Forwards the array unchanged; Delete above and below handle one entity at a time.
        /// </summary>
        public static void BulkDelete(SwisContext db, ActionsProperties[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}
