/*
 * Represents one action belonging to a processing rule, keyed by the Guid RuleActionId and holding
 * ActionType, Name and RuleDefinitionId. Each setter reports its value through SetValue and then
 * keeps it in a backing field. GetRule queries the ProcessingRule entities whose Actions has this
 * action's Uri and caches them for AssociatedRule, which returns nothing fetched until GetRule has
 * been called. Create, Read, Update and Delete pass straight through to SwisEntity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM
{
    [EntityAttribute ( "Orion.OLM.ProcessingRuleActions" )]
    public class ProcessingRuleActions : System.Entity, ISwisEntity
    {

        public ProcessingRuleActions()
        {
            // Mapped names are qualified by the entity name Orion.OLM.ProcessingRuleActions, and
            // each key must match the name used in PropertyAttribute and SetValue.
            propertyMapping = new Dictionary<string, string>()
            {
                {"ActionType", "Orion.OLM.ProcessingRuleActions.ActionType"},
                {"Name", "Orion.OLM.ProcessingRuleActions.Name"},
                {"RuleActionId", "Orion.OLM.ProcessingRuleActions.RuleActionId"},
                {"RuleDefinitionId", "Orion.OLM.ProcessingRuleActions.RuleDefinitionId"},            
                };
        }
        #region Property declarations
    
        private global::System.Nullable<global::System.Int32> _ActionType;
    
        [PropertyAttribute("ActionType")]
        public global::System.Nullable<global::System.Int32> ActionType
        {
          // The value reaches SetValue before the field is stored; reads come only from the field.
          set 
          {
            this.SetValue("ActionType", value);
            this._ActionType = value;
          }
          get
          {
            return this._ActionType;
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
       
        private global::System.Nullable<global::System.Guid> _RuleActionId;

        /// <summary>
        /// RuleActionId is the key; RuleDefinitionId below has the same name and type as
        /// ProcessingRule's key but carries no Key flag here.
        /// </summary>
        [PropertyAttribute("RuleActionId", Key=true)]
        public global::System.Nullable<global::System.Guid> RuleActionId
        {
          set 
          {
            this.SetValue("RuleActionId", value);
            this._RuleActionId = value;
          }
          get
          {
            return this._RuleActionId;
          }
        }
       
        private global::System.Nullable<global::System.Guid> _RuleDefinitionId;
    
        [PropertyAttribute("RuleDefinitionId")]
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
        /// Filled only by GetRule and read only by AssociatedRule; null before GetRule runs.
        /// </summary>
        private List<object> _Rule;
    
        [PropertyAttribute("Rule", NavigationProperty=true)]
        public ProcessingRule Rule { get; set; }
    
        [PropertyAttribute("AssociatedRule", NavigationPropertyCollection=true)]
        public List<ProcessingRule> AssociatedRule 
        {
            get
            {
                // Casts the cache to ProcessingRule and copies it with ToList, so each call
                // returns a separate list; a null cast result is returned as null.
                var list = CastCollection<ProcessingRule>(this._Rule);
                if (list != null)
                {
                    return list.ToList();
                }
                return null;
            }
        }

        /// <summary>
        /// Throws for a null context or a null or empty Uri, then lists every ProcessingRule whose
        /// Actions has this action's Uri. It caches the rows as objects and returns the typed list.
        /// </summary>
        public List<ProcessingRule> GetRule (SwisContext ctx)
        {
            if (ctx == null) 
            {
                throw new ArgumentNullException("ctx");
            }
            if (string.IsNullOrEmpty(this.Uri)) 
            {
                throw new ArgumentNullException("Uri");
            }
            var data = ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.ProcessingRule>()
                     .Where(p => p.Actions.Uri == this.Uri)
                     .ToList();
            this._Rule = CastCollection<object>(data);
            return data;
        }
        #endregion

        #region static methods implementation

        /// <summary>
        /// Creates the given action under the entity name Orion.OLM.ProcessingRuleActions.
        /// </summary>
        public static ProcessingRuleActions Create (SwisContext db, ProcessingRuleActions entityToCreate) {
            return SwisEntity.Create<ProcessingRuleActions>(db, "Orion.OLM.ProcessingRuleActions", entityToCreate);
        }
    
        public ProcessingRuleActions Create (SwisContext db) {
            return SwisEntity.Create<ProcessingRuleActions>(db, "Orion.OLM.ProcessingRuleActions", this);
        }

        /// <summary>
        /// Reads an action by a caller-supplied Uri; the instance overload uses this object's Uri.
        /// </summary>
        public static ProcessingRuleActions Read(SwisContext db, string Uri) {
            return SwisEntity.Read<ProcessingRuleActions>(db, Uri);
        }
    
        public ProcessingRuleActions Read (SwisContext db) {
            return SwisEntity.Read<ProcessingRuleActions>(db, this.Uri);
        }

        /// <summary>
        /// propertySet, null by default, is forwarded unchanged to SwisEntity.Update.
        /// </summary>
        public static void Update (SwisContext db, ProcessingRuleActions entityToUpdate, string[] propertySet =null) {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update (SwisContext db,string[] propertySet =null) {
            SwisEntity.Update(db, this, propertySet);
        }
    
        public static void Delete (SwisContext db, ProcessingRuleActions entityToDelete) {
            SwisEntity.Delete(db, entityToDelete);
        }
    
        public static void BulkDelete (SwisContext db, ProcessingRuleActions[] entitiesToDelete) {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete (SwisContext db) {
            SwisEntity.Delete(db, this);
        }
        #endregion
    }
}
