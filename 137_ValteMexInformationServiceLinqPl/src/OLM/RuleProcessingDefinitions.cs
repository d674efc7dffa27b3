/*
 * Wraps one row of dbo.OrionLog_RuleProcessingDefinitions as an entity keyed by an integer,
 * holding FieldDefinitions and RuleDefinitions as plain strings. Each setter reports its value
 * through SetValue before storing it in a backing field. There are no navigation properties or
 * lookups here, so the only traffic to the service goes through the Create, Read, Update and
 * Delete pass-throughs to SwisEntity.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM
{
    [EntityAttribute ( "Orion.OLM.RuleProcessingDefinitions" )]
    public class RuleProcessingDefinitions : System.Entity, ISwisEntity
    {

        public RuleProcessingDefinitions()
        {
            // Property names and column names are identical, and the keys must stay equal to the
            // names used in PropertyAttribute and SetValue.
            propertyMapping = new Dictionary<string, string>()
            {
                {"FieldDefinitions", "dbo.OrionLog_RuleProcessingDefinitions.FieldDefinitions"},
                {"RuleDefinitions", "dbo.OrionLog_RuleProcessingDefinitions.RuleDefinitions"},
                {"RuleProcessingDefinitionsId", "dbo.OrionLog_RuleProcessingDefinitions.RuleProcessingDefinitionsId"},            
                };
        }
        #region Property declarations
    
        private global::System.String _FieldDefinitions;
    
        /// <summary>
        /// The definitions are held as strings, with no parsing or checking here.
        /// </summary>
        [PropertyAttribute("FieldDefinitions")]
        public global::System.String FieldDefinitions
        {
          set 
          {
            this.SetValue("FieldDefinitions", value);
            this._FieldDefinitions = value;
          }
          get
          {
            return this._FieldDefinitions;
          }
        }
       
        private global::System.String _RuleDefinitions;
    
        [PropertyAttribute("RuleDefinitions")]
        public global::System.String RuleDefinitions
        {
          set 
          {
            this.SetValue("RuleDefinitions", value);
            this._RuleDefinitions = value;
          }
          get
          {
            return this._RuleDefinitions;
          }
        }
       
        private global::System.Nullable<global::System.Int32> _RuleProcessingDefinitionsId;

        /// <summary>
        /// RuleProcessingDefinitionsId is the only property flagged as the key.
        /// </summary>
        [PropertyAttribute("RuleProcessingDefinitionsId", Key=true)]
        public global::System.Nullable<global::System.Int32> RuleProcessingDefinitionsId
        {
          set 
          {
            this.SetValue("RuleProcessingDefinitionsId", value);
            this._RuleProcessingDefinitionsId = value;
          }
          get
          {
            return this._RuleProcessingDefinitionsId;
          }
        }
       
        #endregion

        #region static methods implementation

        /// <summary>
        /// Creates the given entity under the name Orion.OLM.RuleProcessingDefinitions, the same
        /// string as the EntityAttribute.
        /// </summary>
        public static RuleProcessingDefinitions Create (SwisContext db, RuleProcessingDefinitions entityToCreate) {
            return SwisEntity.Create<RuleProcessingDefinitions>(db, "Orion.OLM.RuleProcessingDefinitions", entityToCreate);
        }
    
        public RuleProcessingDefinitions Create (SwisContext db) {
            return SwisEntity.Create<RuleProcessingDefinitions>(db, "Orion.OLM.RuleProcessingDefinitions", this);
        }

        /// <summary>
        /// Reads by a caller-supplied Uri; the instance overload uses this object's Uri.
        /// </summary>
        public static RuleProcessingDefinitions Read(SwisContext db, string Uri) {
            return SwisEntity.Read<RuleProcessingDefinitions>(db, Uri);
        }
    
        public RuleProcessingDefinitions Read (SwisContext db) {
            return SwisEntity.Read<RuleProcessingDefinitions>(db, this.Uri);
        }

        /// <summary>
        /// A null propertySet, the default, is passed through as is, so SwisEntity.Update decides
        /// what is written.
        /// </summary>
        public static void Update (SwisContext db, RuleProcessingDefinitions entityToUpdate, string[] propertySet =null) {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update (SwisContext db,string[] propertySet =null) {
            SwisEntity.Update(db, this, propertySet);
        }
    
        public static void Delete (SwisContext db, RuleProcessingDefinitions entityToDelete) {
            SwisEntity.Delete(db, entityToDelete);
        }
    
        /// <summary>
        /// The array goes to SwisEntity in one BulkDelete call.
        /// </summary>
        public static void BulkDelete (SwisContext db, RuleProcessingDefinitions[] entitiesToDelete) {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete (SwisContext db) {
            SwisEntity.Delete(db, this);
        }
        #endregion
    }
}
