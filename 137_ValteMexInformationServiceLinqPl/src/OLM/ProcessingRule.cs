/*
 * Represents a log processing rule as an entity keyed by a Guid, with Enabled, Name and ReadOnly
 * stored through SetValue and backing fields. GetActions lists the ProcessingRuleActions whose
 * Rule has this rule's Uri and caches them, and AssociatedActions reads that cache back without
 * querying. So GetActions must run before AssociatedActions shows anything. Rule-level verbs
 * (DisableRule, EnableRule, ExportRules, ImportRules) go through SwisEntity.Invoke with
 * caller-supplied arguments. Create, Read, Update and Delete pass through to SwisEntity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM
{
    [EntityAttribute ( "Orion.OLM.ProcessingRule" )]
    public class ProcessingRule : System.Entity, ISwisEntity
    {

        public ProcessingRule()
        {
            // Unlike the table-backed entities, the mapped names here are qualified by the entity
            // name Orion.OLM.ProcessingRule rather than by a dbo table.
            propertyMapping = new Dictionary<string, string>()
            {
                {"Enabled", "Orion.OLM.ProcessingRule.Enabled"},
                {"Name", "Orion.OLM.ProcessingRule.Name"},
                {"ReadOnly", "Orion.OLM.ProcessingRule.ReadOnly"},
                {"RuleDefinitionId", "Orion.OLM.ProcessingRule.RuleDefinitionId"},            
                };
        }
        #region Property declarations
    
        private global::System.Nullable<global::System.Boolean> _Enabled;
    
        [PropertyAttribute("Enabled")]
        public global::System.Nullable<global::System.Boolean> Enabled
        {
          // SetValue receives the property name first and the backing field is set afterwards; the
          // getter returns only the field.
          set 
          {
            this.SetValue("Enabled", value);
            this._Enabled = value;
          }
          get
          {
            return this._Enabled;
          }
        }
       
        private global::System.String _Name;
    
        [PropertyAttribute("Name")]
        public global::System.String Name
        {
          set 
          {
            this.SetValue("Name", value);
            this._Name = value;
          }
          get
          {
            return this._Name;
          }
        }
       
        private global::System.Nullable<global::System.Boolean> _ReadOnly;
    
        [PropertyAttribute("ReadOnly")]
        public global::System.Nullable<global::System.Boolean> ReadOnly
        {
          set 
          {
            this.SetValue("ReadOnly", value);
            this._ReadOnly = value;
          }
          get
          {
            return this._ReadOnly;
          }
        }
       
        private global::System.Nullable<global::System.Guid> _RuleDefinitionId;

        /// <summary>
        /// The key is a nullable Guid, RuleDefinitionId; ProcessingRuleActions carries a property
        /// of the same name and type but does not mark it as its key.
        /// </summary>
        [PropertyAttribute("RuleDefinitionId", Key=true)]
        public global::System.Nullable<global::System.Guid> RuleDefinitionId
        {
          set 
          {
            this.SetValue("RuleDefinitionId", value);
            this._RuleDefinitionId = value;
          }
          get
          {
            return this._RuleDefinitionId;
          }
        }
       
        /// <summary>
        /// Assigned only in GetActions and read only by AssociatedActions; null until GetActions
        /// runs.
        /// </summary>
        private List<object> _Actions;
    
        [PropertyAttribute("Actions", NavigationProperty=true)]
        public ProcessingRuleActions Actions { get; set; }
    
        [PropertyAttribute("AssociatedActions", NavigationPropertyCollection=true)]
        public List<ProcessingRuleActions> AssociatedActions 
        {
            get
            {
                // Casts the cache to ProcessingRuleActions and returns a new list, so editing the
                // result leaves the cache unchanged; a null cast result is returned as null.
                var list = CastCollection<ProcessingRuleActions>(this._Actions);
                if (list != null)
                {
                    return list.ToList();
                }
                return null;
            }
        }

        /// <summary>
        /// Rejects a null context and a null or empty Uri, then queries every ProcessingRuleActions
        /// entity whose Rule has this rule's Uri and materialises the rows with ToList. It caches
        /// them as objects and returns the typed list, which is empty if the rule has no actions.
        /// </summary>
        public List<ProcessingRuleActions> GetActions (SwisContext ctx)
        {
            if (ctx == null) 
            {
                throw new ArgumentNullException("ctx");
            }
            if (string.IsNullOrEmpty(this.Uri)) 
            {
                throw new ArgumentNullException("Uri");
            }
            var data = ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.ProcessingRuleActions>()
                     .Where(p => p.Rule.Uri == this.Uri)
                     .ToList();
            this._Actions = CastCollection<object>(data);
            return data;
        }
        #endregion

        #region static methods implementation
        /// <summary>
        /// Calls the DisableRule verb on Orion.OLM.ProcessingRule with the given parameters in
        /// order and returns the result as T.
        /// </summary>
        public static T DisableRule<T>(SwisContext db, params object[] parameters) 
        {
            return SwisEntity.Invoke<T>(db, "Orion.OLM.ProcessingRule", "DisableRule", parameters);
        }

        /// <summary>
        /// Non-generic form: the result is requested as object and discarded.
        /// </summary>
        public static void DisableRule(SwisContext db, params object[] parameters) 
        {
            SwisEntity.Invoke<object>(db, "Orion.OLM.ProcessingRule", "DisableRule", parameters);
        }
        /// <summary>
        /// Same call pattern with the EnableRule verb name.
        /// </summary>
        public static T EnableRule<T>(SwisContext db, params object[] parameters) 
        {
            return SwisEntity.Invoke<T>(db, "Orion.OLM.ProcessingRule", "EnableRule", parameters);
        }

        public static void EnableRule(SwisContext db, params object[] parameters) 
        {
            SwisEntity.Invoke<object>(db, "Orion.OLM.ProcessingRule", "EnableRule", parameters);
        }
        /// <summary>
        /// ExportRules and ImportRules below follow the same pair pattern: a generic overload that
        /// returns the result as T and a void one that drops it.
        /// </summary>
        public static T ExportRules<T>(SwisContext db, params object[] parameters) 
        {
            return SwisEntity.Invoke<T>(db, "Orion.OLM.ProcessingRule", "ExportRules", parameters);
        }

        public static void ExportRules(SwisContext db, params object[] parameters) 
        {
            SwisEntity.Invoke<object>(db, "Orion.OLM.ProcessingRule", "ExportRules", parameters);
        }
        public static T ImportRules<T>(SwisContext db, params object[] parameters) 
        {
            return SwisEntity.Invoke<T>(db, "Orion.OLM.ProcessingRule", "ImportRules", parameters);
        }

        public static void ImportRules(SwisContext db, params object[] parameters) 
        {
            SwisEntity.Invoke<object>(db, "Orion.OLM.ProcessingRule", "ImportRules", parameters);
        }

        /// <summary>
        /// Creates the given rule under the entity name Orion.OLM.ProcessingRule, the same string
        /// as the EntityAttribute.
        /// </summary>
        public static ProcessingRule Create (SwisContext db, ProcessingRule entityToCreate) {
            return SwisEntity.Create<ProcessingRule>(db, "Orion.OLM.ProcessingRule", entityToCreate);
        }
    
        public ProcessingRule Create (SwisContext db) {
            return SwisEntity.Create<ProcessingRule>(db, "Orion.OLM.ProcessingRule", this);
        }

        /// <summary>
        /// Reads a rule by a caller-supplied Uri; the instance overload reads it by this object's
        /// Uri.
        /// </summary>
        public static ProcessingRule Read(SwisContext db, string Uri) {
            return SwisEntity.Read<ProcessingRule>(db, Uri);
        }
    
        public ProcessingRule Read (SwisContext db) {
            return SwisEntity.Read<ProcessingRule>(db, this.Uri);
        }

        /// <summary>
        /// Forwards propertySet as given, including the null default, to SwisEntity.Update.
        /// </summary>
        public static void Update (SwisContext db, ProcessingRule entityToUpdate, string[] propertySet =null) {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update (SwisContext db,string[] propertySet =null) {
            SwisEntity.Update(db, this, propertySet);
        }
    
        public static void Delete (SwisContext db, ProcessingRule entityToDelete) {
            SwisEntity.Delete(db, entityToDelete);
        }
    
        /// <summary>
        /// Passes the whole array to SwisEntity in a single BulkDelete call.
        /// </summary>
        public static void BulkDelete (SwisContext db, ProcessingRule[] entitiesToDelete) {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete (SwisContext db) {
            SwisEntity.Delete(db, this);
        }
        #endregion
    }
}
